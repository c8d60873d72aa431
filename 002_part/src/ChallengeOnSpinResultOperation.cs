/*
 * Hands the spin result to ChallengeManager, then decides which challenge dialog, if any, to show.
 * With the DailyChallenges experiment at 1 it opens a completion dialog for each completed but
 * unredeemed repeatable challenge, plus a summary dialog once enough are completed and redeemed,
 * and completes straight away; otherwise it handles the single active challenge. AutoComplete is
 * off, so each branch either calls Complete or leaves it to OnChallengeDialogClosed.
 */
using Engine;
using System.Collections;
using UnityEngine;

public class ChallengeOnSpinResultOperation : MachineViewOperation
{
	public ChallengeOnSpinResultOperation(SimpleMachineView view, Spin spin, User user)
		: base(view)
	{
		Skippable = false;
		AutoComplete = false;

		View = view;
		Spin = spin;
		User = user;
	}

	protected override IEnumerator Process()
	{
		ChallengeManager.Instance.OnSpinResult(Spin, Config, View.Root.UI);
		var challenge = ChallengeManager.Instance.ActiveChallenge;

		if (UserManager.Instance.GetExperiment("DailyChallenges") == 1)
		{
			if (!ChallengeManager.Instance.IsDailyChallengesCompleted(User))
			{
				int numDailyChallengeCompleted = 0;
				int numDailyChallengeRedeemed = 0;
				var challenges = ChallengeManager.Instance.GetChallenges();

				foreach (var c in challenges)
				{
					var challengeUserData = ChallengeManager.Instance.FetchOrCreateUserData(User, c);
					if (challengeUserData.Completed && c.Repeatable)
					{
						numDailyChallengeCompleted++;
						if (challengeUserData.Redeemed)
						{
							numDailyChallengeRedeemed++;
						}
						else
						{
							ChallengeManager.Instance.InitChallengeDialog(View.Root.UI, c, "completion", OnChallengeDialogClosed, true);
						}
					}
				}

				// Both counts must reach the configured number; with a requirement of 3, three
				// completed but only two redeemed shows no summary dialog.
				if (numDailyChallengeCompleted >= GameConfig.Instance.ManagedGameConfig.DailyChallengeRequiredNum
					&& numDailyChallengeRedeemed >= GameConfig.Instance.ManagedGameConfig.DailyChallengeRequiredNum)
				{
					ChallengeManager.Instance.InitChallengeDialog(View.Root.UI, null, "completion", OnChallengeDialogClosed);
				}
			}

			Complete();
		}
		else if (challenge != null)
		{
			if (ChallengeManager.Instance.IsCompleted(challenge))
			{
				ChallengeManager.Instance.InitChallengeDialog(View.Root.UI, challenge, "completion", OnChallengeDialogClosed);
			}
			else if (!User.HasFlag("ChallengeDialogSeen_" + challenge.Key))
			{
				ChallengeManager.Instance.InitChallengeDialog(View.Root.UI, challenge, View.Root.GetMachineName(), OnChallengeDialogClosed);
			}
			else
			{
				Complete();
			}
		}
		else
		{
			Complete();
		}
		yield break;
	}

	protected void OnChallengeDialogClosed()
	{
		// Complete is guarded by IsDone, so a close arriving after the daily path already
		// completed only unhooks the handler and refreshes the UI.
		Complete();

		ChallengeManager.Instance.CurrentChallengeDialog.OnDialogClosed -= OnChallengeDialogClosed;

		if (UserManager.Instance.GetExperiment("DailyChallenges") == 0
			&& View != null && View.Root != null && View.Root.UI != null && View.Root.UI.CurrentSlotMachineUI != null)
		{
			View.Root.UI.CurrentSlotMachineUI.UpdateChallengeUI(); // in case reminder challenge dialog is pending
		}
	}

	private Spin Spin;

	private User User;

	private DialogView ChallengeDialog;

	private SimpleMachineView View;
}
