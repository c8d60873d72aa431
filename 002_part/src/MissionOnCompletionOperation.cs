/*
 * After a spin, resolves the active mission when the current slot UI is a mission UI. A mission
 * ready or completed finishes with VFX, a four-second wait, CompleteActiveMission and an exit
 * request; a failed one may first be offered an energy-bought extension, and exits with failure
 * VFX only if none was bought. During free spins both cases just show keep-spinning text.
 * AutoComplete is off, so the Complete at the end of Process finishes it.
 */
using Engine;
using System;
using System.Collections;
using UnityEngine;
using Assets.SlotMachineLogic;

public class MissionOnCompletionOperation : MachineOperation
{
	public MissionOnCompletionOperation(SimpleMachineFeature feature, SlotLogic logic, User user)
	{
		Skippable = false;
		SkipBlock = true;
		AutoComplete = false;

		Feature = feature;
		Logic = logic;
		User = user;
	}

	protected override IEnumerator Process()
	{
		var mission = MissionManager.Instance.ActiveMission;
		if (mission != null && Feature.Root.UI.CurrentSlotMachineUI is MissionMachineSpecificUI)
		{
			var machineUI = Feature.Root.UI.CurrentSlotMachineUI as MissionMachineSpecificUI;
			if (MissionManager.Instance.IsReadyToComplete(User, mission) || MissionManager.Instance.IsCompleted(User, mission))
			{
				if (Logic.IsInFreeSpin())
				{
					machineUI.ShowMissionKeepSpinningText();
				}
				else
				{
					machineUI.FireMissionCompletionVFX();
					
					//delay needed for vfx to play
					yield return new WaitForSeconds(4f);
					
					MissionManager.Instance.CompleteActiveMission();

					Feature.ShouldExit = true;
				}
			}
			else if (MissionManager.Instance.IsFailed(User, mission))
			{
				if (Logic.IsInFreeSpin())
				{
					machineUI.ShowMissionKeepSpinningText();
				}
				else
				{
					if (!(mission is FreeMaxBetMission))
					{
						// A FreeMaxBetMission is not offered an extension here, so it goes
						// straight to the failure path.
						yield return UnityRunner.Instance.StartCoroutine(AskForEnergy());
					}
					
					if (!PurchasedExtension)
					{
						machineUI.FireMissionFailureVFX();
						
						//delay needed for vfx to play
						yield return new WaitForSeconds(4f);

						Feature.ShouldExit = true;
					}
				}
			}
		}

		Complete();
	}

	protected IEnumerator AskForEnergy()
	{
		DialogManager dialogManager = Feature.Root.UI.DialogManager;
		Action showEnergySpendDialog = null;
		// The delegate is declared before assignment so the lambda can pass itself to Init,
		// letting that callback build and queue a fresh dialog.
		showEnergySpendDialog = () =>
		{
			var spendDialog = dialogManager.CreateDialog<SpendEnergyDialog>("SpendEnergyDialog");
			if (spendDialog != null)
			{
				var mission = MissionManager.Instance.ActiveMission;
				var missionData = MissionManager.Instance.GetMissionData(User, mission);

				// Spin based means a spin limit exists and is used up; for SpinLimit 20 and 20
				// spins completed the spin texts are used, otherwise the time texts.
				bool isSpinBased = mission.SpinLimit > 0 && !(missionData.SpinsCompleted < mission.SpinLimit);
				string purchaseDialogTitle = isSpinBased ? "purchaseExtendSpinsDialog" : "purchaseExtendTimeDialog";
				string outText = isSpinBased ? "Out of Spins" : "Out of Time";
				string missionText = "Do you want a " + (isSpinBased ? "few more\nspins" : "little more\ntime") + " to complete this mission?";
				string purchaseText = "Purchase {0} Energy to get more\n" + (isSpinBased ? "spins" : "time") + " to complete this mission?";

				spendDialog.Init(
					MissionUtil.CurrentEnergyCost,
					purchaseDialogTitle,
					outText,
					missionText,
					purchaseText,
					() =>
					{
						ExtendMission(mission, missionData);
						PurchasedExtension = true;
						MissionUtil.IncrementCurrentEnergyCost();
					},
					showEnergySpendDialog);

				dialogManager.Queue(spendDialog, false);
			}
		};

		showEnergySpendDialog();

		// Waits until an extension is bought or no dialog is showing or queued; the caller then
		// reads PurchasedExtension.
		yield return new WaitUntil(() => PurchasedExtension || (dialogManager.GetCurrentDialogs().Count == 0 && dialogManager.GetQueuedDialogs().Count == 0));
	}

	protected void ExtendMission(Mission mission, MissionData missionData)
	{
		MissionAppConfig appConfig = PlatformConstants.GetConfig<MissionAppConfig>();
		double extensionRatio = appConfig.EnergyExtendRatio;
		// Rewinds progress by the configured ratio: with ratio 0.25 and SpinLimit 20,
		// SpinsCompleted becomes round(0.75 × 20) = 15, leaving 5 spins; for time, a 600 s limit
		// moves FirstSpinTime to 450 s ago, leaving 150 s.
		if (mission.SpinLimit > 0 && missionData.SpinsCompleted >= mission.SpinLimit)
		{
			missionData.SpinsCompleted = (int)Math.Round((1.0 - extensionRatio) * mission.SpinLimit);
			MissionManager.Instance.UpdateMissionLimit(mission, missionData);
		}
		else
		{
			missionData.FirstSpinTime = DateTime.Now - TimeSpan.FromSeconds((1.0 - extensionRatio) * mission.TimeLimit.TotalSeconds);
			MissionManager.Instance.EnsureTimerRunning(missionData);
		}

		// The failed flag is cleared and the user saved so the extension persists.
		missionData.Failed = false;
		UserManager.Instance.Save(true);
	}
	
	private Spin Spin;
	private User User;
	private DialogView ChallengeDialog;
	private SimpleMachineFeature Feature;
	private SlotLogic Logic;
	private bool PurchasedExtension;
}
