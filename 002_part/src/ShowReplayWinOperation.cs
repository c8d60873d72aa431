/*
 * Updates the win display after a spin and plays the win sound that matches the win-to-bet ratio.
 * Sticky-winning machines reset the display and then set it. Replays show a per-replay share of
 * the win. All other spins show the full amount, with a delta when IsWinDelta says so. Process and
 * a skip each increment View.CurrentWinDisplay.
 */
using System.Collections;
using Engine;
using UnityEngine;

public class ShowReplayWinOperation : MachineViewOperation
{
    #region Constructor

    public ShowReplayWinOperation(SimpleMachineView view, bool isReplay = false, int replayCount = 0): base(view)
    {
        Skippable = true;
        IsReplay = isReplay;
        TotalReplays = replayCount;
    }

    #endregion

    #region Propeties

    public bool Instant { get; set; }

    public bool IsReplay { get; set; }

    public int TotalReplays { get; set; }

    #endregion

    #region Operation

    protected override IEnumerator Process()
    {
        UILogic ui = View.Root.UI;

        // Show the total win
        double creditsWon = View.LastSpinResult.Spin.GetCreditsAwarded();
        double betAmount = View.LastSpinResult.Spin.BetAmount;
        double winRatio = 0;
        // A zero bet leaves the ratio at 0, and PlayWinSound then plays nothing.
        if (betAmount > 0)
        {
            winRatio = creditsWon / betAmount;
        }

        PlayWinSound(winRatio);

        if (View.Machine.Config.StickyWinningReset)
        {
            // Sending 0 first resets the shown win before the full credits are set.
            ui.CurrentSlotMachineUI.UpdateWin(0, false, true);
            ui.CurrentSlotMachineUI.UpdateWin(creditsWon, false, Instant);
        }
        else if (IsReplay)
        {
            // Splits the total evenly over the replays plus the original spin; for example, 300
            // credits with 2 replays shows 100. The cast requires the current UI to be a
            // ClassicMachineSpecificUI.
            double partialWin = creditsWon/(TotalReplays+1);
            if (partialWin <= creditsWon)
            {
                ((ClassicMachineSpecificUI)ui.CurrentSlotMachineUI).UpdateWin(partialWin, true, false, 2.0f);
            }
        }
        else
        {
            bool showDelta = IsWinDelta();

            ui.CurrentSlotMachineUI.UpdateWin(creditsWon, showDelta, Instant);
        }

        View.CurrentWinDisplay++;

        yield break;
    }

    /// <summary>
    /// Checks if this skip was for the complete WIN payout message appearing
    /// </summary>
    protected override void OnSkippedOrCompleted()
    {
        if(WasSkipped)
        {
            // On a skip, the full awarded credits are shown with the instant flag set.
            View.Root.UI.CurrentSlotMachineUI.UpdateWin(View.LastSpinResult.Spin.GetCreditsAwarded(), IsWinDelta(), true);
            View.CurrentWinDisplay++;
        }
    }

    private void PlayWinSound(double winRatio)
    {
        // Playing the correct win sound
        if (winRatio == 0)
        {
            return;
        }

        if (View.Machine.Config == null || View.Machine.Config.WinSounds == null)
        {
            return;
        }

        foreach (var winSound in View.Machine.Config.WinSounds)
        {
            // Ranges include their minimum but not their maximum, and the first matching entry
            // wins. For example, a ratio of 5 matches a 5 to 10 range but not a 1 to 5 range.
            if (winRatio >= winSound.MinWin && winRatio < winSound.MaxWin)
            {
                View.Root.Sound.Play(winSound.SoundName, true, false);
                break;
            }
        }
    }

    #endregion

    #region Private

    private bool IsWinDelta()
    {
        // We need to show the delta in the credits instead of the normal win action if the user has won anything on the non winning refills
        bool lockedReelWin = false;
        LockedReelBuff[] lockedReels = UserManager.Instance.User.BuffManager.GetLockedReels(View.Machine.Config.Name);
        if (lockedReels.Length > 0)
        {
            foreach (LockedReelBuff lockedReel in lockedReels)
            {
                if (lockedReel != null)
                {
                    // A buff counts once at least two of its turns are used. For example, with
                    // TotalTurns 3 it counts at TurnsRemaining 1 or 0, but not at 2.
                    if (lockedReel.TurnsRemaining < lockedReel.TotalTurns - 1)
                    {
                        lockedReelWin = true;
                    }
                }
            }
        }

        // The delta is also shown for any spin result that is not from the primary machine.
        return lockedReelWin || !View.LastSpinResult.IsPrimaryMachine;
    }

    #endregion
}
