using Engine;
using UnityEngine;
using System.Collections;

/// <summary>
/// Shows a standard win like that of a base machine win.
/// Plays wins sounds and rolls up the wins.
/// </summary>
public class ShowStandardWinOperation : MachineViewOperation
{
    #region Constructor

    public ShowStandardWinOperation(SimpleMachineView view, Winning winJackpot = null, bool ignoreWinRatio = false)
        : base(view)
    {
        Skippable = false;
        SkipBlock = true;
        AutoComplete = false;

        double creditsWon = View.LastSpinResult.Spin.GetCreditsAwarded();
        double betAmount = View.LastSpinResult.Spin.BetAmount;

        // The jackpot payout is left out, so the rollup time and the big win test use only the
        // regular win.
        if (winJackpot != null)
        {
            creditsWon = creditsWon - winJackpot.Payout.Amount;
        }

        // With a zero bet WinRatio stays 0. For example, 500 credits on a 100 bet gives ratio 5,
        // and if the lookup returns 0 the rollup lasts 5 seconds.
        if (betAmount > 0)
        {
            WinRatio = creditsWon / betAmount;
            CreditRollupDuration = BaseMachineSpecificUI.GetRollupSecondsForMultiplier(WinRatio, view.Machine.Config);

            if (CreditRollupDuration == 0)
                CreditRollupDuration =(float)WinRatio;
        }
        // ignoreWinRatio alone is enough to show the transition, since || binds looser than &&.
        // Otherwise the ratio must be above 0 and below BigWinThreshold.
        if (View.Machine.Config != null && (WinRatio > 0 && WinRatio < View.Machine.Config.BigWinThreshold) || ignoreWinRatio)
        {
            SimpleTransition standardWinTransition = View.Root.FindTransition("EnterStandardWin");
            if (standardWinTransition != null)
            {
                TransitionToUse = standardWinTransition;
                // Swappable steps take the rollup length, and DurationSeconds is the sum of all
                // step durations.
                foreach (SimpleTransition.TransitionStep step in TransitionToUse.Steps)
                {
                    if (step.Swappable)
                    {
                        step.DurationSeconds = CreditRollupDuration;
                    }
                    DurationSeconds += step.DurationSeconds;
                }
                ShouldShow = true;
            }
        }
    }

    #endregion

    #region Properties

    public bool ShouldShow { get; private set; }

    public float DurationSeconds { get; private set; }

    private float CreditRollupDuration { get; set; }

    private double WinRatio { get; set; }

    private SimpleTransition TransitionToUse { get; set; }

    private int SkipAttempts { get; set; }

    #endregion

    #region Operation

    protected override IEnumerator Process()
    {
        // Turbo mode skips the standard win entirely.
        if (View.Root.IsTurboModeEnabled())
        {
            Complete();
            yield break;
        }

        if (!ShouldShow || TransitionToUse == null)
        {
            Complete();
            yield break;
        }

        // The handler is removed in OnTransitionComplete, so a reused transition does not call
        // back into this operation again.
        TransitionToUse.OnComplete += OnTransitionComplete;
        TransitionToUse.Trigger();
    }

    /// <summary>
    /// Handles the transition skipping and completion of the operation.
    /// </summary>
    /// <returns>True if the operation was completed.</returns>
    public override bool Skip()
    {
        // The first skip finishes the transition and returns false. The second and any later skip
        // complete the operation and return true.
        SkipAttempts++;

        // If this is the first call to Skip(), complete the transition to take care of standard win visibility
        if (SkipAttempts == 1)
        {
            if (TransitionToUse != null)
            {
                TransitionToUse.Skip();
                View.AutoSpinHint = true;
            }
        }
        // Otherwise, assume the user wants to move on to the next operation
        else if (SkipAttempts >= 2)
        {
            Complete();
            return true;
        }

        return false;
    }

    #endregion

    #region Event Handlers

    private void OnTransitionComplete()
    {
        if (TransitionToUse != null)
        {
            TransitionToUse.OnComplete -= OnTransitionComplete;
        }
        Complete();
    }

    #endregion
}
