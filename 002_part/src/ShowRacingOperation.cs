/*
 * Refreshes the racing feature's progress display. It only does so when the machine config has
 * racing entries, the view has a RacingFeatureView and the machine has a RacingFeature.
 */
using System.Collections;
using System.Collections.Generic;
using Engine;
using UnityEngine;

public class ShowRacingOperation : MachineViewOperation
{
    public ShowRacingOperation(SimpleMachineView view): base(view)
    {
        Skippable = false;
    }

    protected override IEnumerator Process()
    {
        // With no racing config the operation completes at once and shows nothing.
        if (View.Machine.Config.RacingConfigs == null)
        {
            Complete();
            yield break;
        }
        RacingFeatureView racingFeatureView = View.GetComponent<RacingFeatureView>();
        if (racingFeatureView == null)
        {
            yield break;
        }
        RacingFeature machineFeature = View.Machine.GetFeature<RacingFeature>();
        if (machineFeature == null)
        {
            yield break;
        }
        racingFeatureView.UpdateProgressView();
    }
}
