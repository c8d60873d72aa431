/*
 * Shows a machine's mastery progress: the biggest win, threshold amounts per level, which mastery
 * set is active, which levels are achieved and which next-level prize icon is shown. Init stores
 * the machine name, hides the info overlay and refreshes; UpdateState does nothing until a name is
 * set and the MachineMastery experiment is above zero. Clicking the container refreshes and opens
 * the overlay, and the X button hides it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MachineMasteryUIWidget : MonoBehaviour
{
	public GameObject Container;
	public List<MachineMasterySet> MasterySetLevels;
    public tk2dUIItem ContainerBox;
    public tk2dTextMesh BiggestWinText;
	private string MachineName;

	[Header("Mastery Overlay")]
	public GameObject MasteryInfoOverlay;
	public tk2dUIItem XButton;
	public tk2dTextMesh NextLevelText;
	public tk2dTextMesh BiggestWinDialogText;
	public List<tk2dTextMesh> LevelTextList;
	public List<tk2dSprite> NextLevelIcons;
	public List<MasteryLevelIconContainer> LevelIcons;

	/// <summary>
	/// Click handlers are hooked in Start, so clicks respond only once Unity has run Start on this
	/// object; missing buttons are tolerated.
	/// </summary>
	private void Start()
	{
		if (XButton != null)
			XButton.OnClick += XButton_Click;
		if (ContainerBox != null)
			ContainerBox.OnClick += Container_Click;
	}

	public void Init(string machineName)
	{
		MachineName = machineName;
		MasteryInfoOverlay.SetActive(false);
		UpdateState();
	}

	public void UpdateState()
	{
		var user = UserManager.Instance.User;

		if (UserManager.Instance.GetExperiment("MachineMastery") > 0 && MachineName != null)
		{
			// Update the biggest win text.
			UpdateBiggestWin();

			// Get the users mastery information.
			var machineMasteryLevel = UserManager.Instance.GetMasteryLevelForMachine(MachineName);

			// Update the text in the individual level icons.
			for (var i = 0; i < machineMasteryLevel.Thresholds.Count; i++)
			{
				// LevelTextList needs at least as many entries as there are thresholds, since each
				// threshold writes to the text at its own index.
				var threshold = machineMasteryLevel.Thresholds[i];
				LevelTextList[i].text = Util.CreditFormat(threshold, true, true, Util.DecimalFormat.NoDecimals);
			}

			// Deactivate other sets.
			var otherSets = MasterySetLevels.Where(s => s.MasterySetName != machineMasteryLevel.Name).ToList();
			foreach (var otherSet in otherSets)
			{
				otherSet.gameObject.SetActive(false);
			}

			if (machineMasteryLevel.NextLevel != null)
			{
				// We're activating / deactivating the proper next level children of prizes to show the correct one.
				foreach (var nextLevelIcon in NextLevelIcons)
				{
					// Only the icon whose object name is NextLevel followed by the next level's
					// name stays visible; for a next level named B that is NextLevelB.
					if (nextLevelIcon.gameObject.name == $"NextLevel{machineMasteryLevel.NextLevel.LevelName}")
					{
						nextLevelIcon.gameObject.SetActive(true);
					}
					else
					{
						nextLevelIcon.gameObject.SetActive(false);
					}
				}
			}
			else
			{
				foreach (var nextLevelIcon in NextLevelIcons)
				{
					nextLevelIcon.gameObject.SetActive(false);
				}

				NextLevelText.gameObject.SetActive(false);
			}

			// Activate the icons of the current level.
			var currentLevelIcons = LevelIcons.Where(s => s.LevelName == machineMasteryLevel.Name).ToList();
			foreach (var icons in currentLevelIcons)
			{
				foreach (var icon in icons.Icons)
				{
					icon.gameObject.SetActive(true);
				}
			}

			// Deactivate the icons of the other levels.
			var lockedLevelIcons = LevelIcons.Where(s => s.LevelName != machineMasteryLevel.Name).ToList();
			foreach (var icons in lockedLevelIcons)
			{
				foreach (var icon in icons.Icons)
				{
					icon.gameObject.SetActive(false);
				}
			}

			// Grab the mastery set that we want to display with the external UI.
			var masterySetLevel = MasterySetLevels.FirstOrDefault(s => s.MasterySetName == machineMasteryLevel.Name);
			if (masterySetLevel != null)
			{
				masterySetLevel.gameObject.SetActive(true);
				for (var i = 0; i < masterySetLevel.Levels.Count; i++)
				{
					// Level counts achieved levels: with Level 2, entries 0 and 1 show achieved
					// and the rest unachieved.
					if (machineMasteryLevel.Level > i)
					{
						masterySetLevel.Levels[i].StateAchieved.SetActive(true);
						masterySetLevel.Levels[i].StateUnachieved.SetActive(false);
					}
					else
					{
						masterySetLevel.Levels[i].StateAchieved.SetActive(false);
						masterySetLevel.Levels[i].StateUnachieved.SetActive(true);
					}
				}
			}
			else
			{
				// Initialize the first level.
				masterySetLevel = MasterySetLevels[0];
				// No set matches the level name, so the first set is shown with every level
				// unachieved; MasterySetLevels must not be empty.
				masterySetLevel.gameObject.SetActive(true);
				for (var i = 0; i < masterySetLevel.Levels.Count; i++)
				{
					masterySetLevel.Levels[i].StateAchieved.SetActive(false);
					masterySetLevel.Levels[i].StateUnachieved.SetActive(true);
				}
			}
		}
	}

	private void UpdateBiggestWin()
	{
		// The dialog copy is updated only when the main biggest-win text exists, and both show the
		// same formatted amount.
		if (BiggestWinText != null)
		{
			double winAmount = UserManager.Instance.GetHighestWinForMachine(MachineName);
			string formattedWinAmount = Util.CreditFormat(winAmount, false, true, Util.DecimalFormat.OptionalDecimals);
			BiggestWinText.text = formattedWinAmount;
			if (BiggestWinDialogText != null)
			{
				BiggestWinDialogText.text = formattedWinAmount;
			}
		}
	}

	private void XButton_Click()
	{
		MasteryInfoOverlay.SetActive(false);
	}

	private void Container_Click()
	{
		// State is refreshed before the overlay opens so it shows current values, and the click is
		// logged with the machine name as source.
		UpdateState();
		MasteryInfoOverlay.SetActive(true);
		StatsManager.Instance.LogEvent("MachineMasteryUIClicked", new Dictionary<string, object>(){{"Source", MachineName}});
	}
}
