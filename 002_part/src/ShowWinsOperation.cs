using UnityEngine;
using System.Collections;
using Engine;

/// <summary>
/// Show any wins that happened. Can be skipped to jump instantly to end of wins.
/// </summary>
public class ShowWinsOperation : MachineViewOperation
{
    /// <summary>
    /// A specificAmount of zero or less means the spin's awarded credits are shown; manualTime of
    /// zero or less falls through to the Instant or sticky-reset paths.
    /// </summary>
    public ShowWinsOperation(SimpleMachineView view, float manualTime = 0.0f, double specificAmount = 0.0, bool zeroFirst = false, bool skipWinSound = false)
        : base(view)
    {
        Skippable = true;
        ManualTime = manualTime;
        SpecificAmount = specificAmount;
        ZeroFirst = zeroFirst;
        SkipWinSound = skipWinSound;

    }

    public bool Instant { get; set; }

    private float ManualTime { get; set; }

    private double SpecificAmount { get; set; }

    private bool ZeroFirst { get; set; }

    private bool SkipWinSound { get; set; }

    protected override IEnumerator Process()
    {
        UILogic ui = View.Root.UI;

        // SpecificAmount only overrides when positive, so a zero or negative override shows the
        // real spin award.
        double win = View.LastSpinResult.Spin.GetCreditsAwarded();
        if (SpecificAmount > 0)
        {
            win = SpecificAmount;
        }

        double bet = View.LastSpinResult.Spin.BetAmount;
        double winRatio = 0.0;
        // A zero bet leaves the ratio at 0, which also suppresses the win sound.
        if (bet > 0)
        {
            winRatio = win / bet;
        }

        if (!SkipWinSound)
        {
            PlayWinSound(winRatio);
        }

        if (ManualTime > 0)
        {
            // Resetting to 0 first makes the timed count run from zero instead of from the value
            // already shown.
            if (ZeroFirst)
                ui.CurrentSlotMachineUI.UpdateWin(0, false, true, 0);

            ui.CurrentSlotMachineUI.UpdateWin(win, IsWinDelta(), false, ManualTime);
        }
        // This is an explicit check, as we don't have a method to access the reels prefab before the machine view is instantiated. 
        else if (View.Machine.Config.StickyWinningReset)
        {
            // Sticky-reset machines always count from zero and never add onto the previous
            // display.
            ui.CurrentSlotMachineUI.UpdateWin(0, false, true, 0);
            ui.CurrentSlotMachineUI.UpdateWin(win, false, Instant);
        }
        else
        {
            ui.CurrentSlotMachineUI.UpdateWin(win, IsWinDelta(), Instant);
        }

        // HideWinsOperation compares this counter before and after its delay, so a newer win
        // display cancels a pending clear.
        View.CurrentWinDisplay++;

        yield break;
    }

    protected override void OnSkippedOrCompleted()
    {
        if (WasSkipped)
        {
            // A skip lands on the spin's real award, even when a SpecificAmount was being shown.
            View.Root.UI.CurrentSlotMachineUI.UpdateWin(View.LastSpinResult.Spin.GetCreditsAwarded(), IsWinDelta(), true);
            View.CurrentWinDisplay++;
        }
    }

    /// <summary>
    /// Plays the first configured sound whose range holds the ratio; MinWin is inclusive and MaxWin
    /// exclusive, so a ratio of 5 with ranges [0,5) and [5,10) picks the second.
    /// </summary>
    private void PlayWinSound(double winRatio)
    {
        if (winRatio == 0)
        {
            return;
        }

        if (View.Machine.Config == null || View.Machine.Config.WinSounds == null)
        {
            return;
        }

        foreach (var sound in View.Machine.Config.WinSounds)
        {
            if (winRatio >= sound.MinWin && winRatio < sound.MaxWin)
            {
                View.Root.Sound.Play(sound.SoundName);
                break;
            }
        }
    }

    /// <summary>
    /// True means the win is added onto the displayed value rather than replacing it: on secondary
    /// machines, or while a locked-reel buff has begun counting down or the feature still holds
    /// turns.
    /// </summary>
    private bool IsWinDelta()
    {
        // For sticky reel buffs, the last remaining turn is the one that "expands" the visible reels and
        // thus is not a result of a winning spin but rather the expansion. Check if a buff is removed or
        // if this spin is not on the primary machine. We only care about locked reel buffs.
        var isWin = false;
        var lockedReelBuffs = UserManager.Instance.User.BuffManager.GetLockedReels(View.Machine.Config.Name);
        if (lockedReelBuffs.Length > 0)
        {
            foreach (var buff in lockedReelBuffs)
            {
                if (buff != null)
                {
                    // With TotalTurns 3, TurnsRemaining 1 qualifies, while 2, the first turn after
                    // buffing, does not.
                    if (buff.TurnsRemaining < buff.TotalTurns - 1)
                    {
                        isWin = true;
                    }
                }
            }
        }
        var lockedReelsFeature = View.Machine.GetFeature<LockedReelsFeature>();
        if (lockedReelsFeature != null)
        {
            var featureBuffs = lockedReelsFeature.GetLockedReelBuffs(UserManager.Instance.User);
            if (featureBuffs.Count > 0)
            {
                foreach (var buff in featureBuffs)
                {
                    if (buff.TurnsRemaining > 0)
                        isWin = true;
                }
            }
        }

        return isWin || !View.LastSpinResult.IsPrimaryMachine;
    }
}
