/*
 * Slides each reel by the matching entry of Shifts, where index i drives reel i and a zero entry
 * leaves that reel alone. It then waits for every started shift to report back before completing,
 * and it cannot be skipped.
 */
using UnityEngine;
using System.Collections;
using Engine;
using System.Collections.Generic;

public class SlidingSymbolOperation : MachineViewOperation
{
    List<int> Shifts;

    public SlidingSymbolOperation(SimpleMachineView view, List<int> shifts)
        : base(view)
    {
        Skippable = false;
        SkipBlock = true;
        Shifts = shifts;
    }

    private int m_shiftsRemaining;

    protected override IEnumerator Process()
    {
        // These 0.5 s defaults stay in effect when UXData is missing or holds a value of zero or
        // less.
        float shiftStepDelay = 0.5f; // default for per swhipple
        float shiftSpeed = 0.5f; // default for per swhipple
        UXConfig uxData = View.UXData;
        if (uxData != null)
        {
            if (uxData.ShiftStepDelay > 0.0f)
                shiftStepDelay = uxData.ShiftStepDelay;
            
            if (uxData.ShiftSymbolSpeed > 0.0f)
                shiftSpeed = uxData.ShiftSymbolSpeed;
        }

        if (View.UXData != null && Shifts.Count > 0)
        {
            yield return new WaitForSeconds(View.UXData.ShiftDelay);
        }

        m_shiftsRemaining = 0;

        View.Root.Sound.Play(Sound.Features);
        // loop through each shift
        for (int i = 0; i < Shifts.Count; i++)
        {
            if (Shifts[i] != 0)
            {
                // The counter goes up before Shift starts and each completion callback lowers it,
                // so the wait below ends once every reel has finished; with no nonzero entries it
                // passes at once.
                m_shiftsRemaining++;
                View.Reels[i].Shift(Shifts[i], i, View, shiftStepDelay, shiftSpeed, () => m_shiftsRemaining--);
            }
        }

        if (Shifts.Count > 0)
        {
            // give the operation to finish before closing
            yield return new WaitUntil(() => m_shiftsRemaining <= 0);
        }

        Complete();
    }
}
