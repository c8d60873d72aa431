/*
 * Clears the machine's win display to zero and can also start the credit-update animation for the
 * credits the last spin awarded. The clear runs at once or, when Delayed is set, in a coroutine on
 * UnityRunner. That coroutine waits DelayTime and then clears only if View.CurrentWinDisplay is
 * unchanged, so a newer win shown in the meantime is not wiped. Nothing is cleared while any
 * locked-reel buff for this machine has fewer than TotalTurns - 1 turns left.
 */
using UnityEngine;
using System.Collections;
using Engine;

/// <summary>
/// Hide any currently running wins. Can end win animations early, but only jumps to full 
/// display after a skip instead of jumping step by step.
/// </summary>
public class HideWinsOperation : MachineViewOperation
{
    private const float DEFAULT_DELAY_TIME = 0.75f;

    public bool Delayed { get; set; }

    public float DelayTime { get; set; }

    private bool ShowUpdateCreditAnimation;

    public HideWinsOperation(SimpleMachineView view, bool showUpdateCreditAnimation = false)
        : base(view)
    {
        Skippable = true;

        // Turbo shortens the wait to 0.3 s, but the locked-reel override below is applied
        // afterwards and takes precedence over both values.
        if (view.Root.IsTurboModeEnabled())
        {
            DelayTime = 0.3f;
        }
        else
        {
            DelayTime = DEFAULT_DELAY_TIME;
        }

        var lockedReelsFeature = View.Machine.GetFeature<LockedReelsFeature>();
        if (lockedReelsFeature != null)
        {
            var buffs = lockedReelsFeature.GetLockedReelBuffs(UserManager.Instance.User);
            // Example: SpinTimeBeforeFirstStop 1.0, SpinTimeBetweenEachStop 0.2 and five reels
            // give a delay of 2.0 s.
            if (buffs.Count > 0)
            {
                // This is to make the movement of the wins clear match the expansion of the reels
                DelayTime = View.Machine.Config.SpinTimeBeforeFirstStop + (View.Machine.Config.SpinTimeBetweenEachStop * View.Reels.Count);
            }
        }

        ShowUpdateCreditAnimation = showUpdateCreditAnimation;
    }

    protected override void OnSkippedOrCompleted()
    {
        var ui = GameObject.FindObjectOfType<UILogic>();
        if (ui == null)
        {
            Debug.LogError("Failed to find UI");
            return;
        }

        var removedBuff = false;
        var lockedReelBuffs = UserManager.Instance.User.BuffManager.GetLockedReels(View.Machine.Config.Name);
        if (lockedReelBuffs.Length > 0)
        {
            foreach (var buff in lockedReelBuffs)
            {
                if (buff != null)
                {
                    // With TotalTurns 3, TurnsRemaining 1 is below 2 and blocks the clear, while
                    // TurnsRemaining 2 or 3 does not; one such buff is enough.
                    if (buff.TurnsRemaining < buff.TotalTurns - 1)
                    {
                        removedBuff = true;
                    }
                }
            }
        }

        if (!removedBuff)
        {
            if (Delayed == false)
            {
                ui.CurrentSlotMachineUI.UpdateWin(0, false, true);
                var currentWin = View.LastSpinResult.Spin.GetCreditsAwarded();
                if (ShowUpdateCreditAnimation && currentWin > 0)
                {
                    ui.CurrentSlotMachineUI.StartUpdateCreditsAnimations(currentWin);
                }
            }
            else
            {
                UnityRunner.Instance.StartCoroutine(DelayedClear(ui.CurrentSlotMachineUI));
            }            
        }
    }

    IEnumerator DelayedClear(BaseMachineSpecificUI machineUI)
    {
        // ShowWinsOperation increments this counter each time it shows a win, so a changed value
        // after the wait means newer wins are on screen.
        var startWinDisplay = View.CurrentWinDisplay;
        yield return new WaitForSeconds(DelayTime);
        
        if (startWinDisplay == View.CurrentWinDisplay)
        {
            machineUI.UpdateWin(0, false, true);
            var currentWin = View.LastSpinResult.Spin.GetCreditsAwarded();
            if (ShowUpdateCreditAnimation && currentWin > 0)
            {
                machineUI.StartUpdateCreditsAnimations(currentWin);
            }
        }
    }
}
