/*
 * When the race goal is reached, shows the end-goal dialog for the chosen contender's placement.
 * The operation queue is then held until the dialog reports the prize as collected.
 */
using System.Collections;
using System.Collections.Generic;
using Engine;
using UnityEngine;

public class ShowRacingReachedGoalOperation : MachineViewOperation
{
    public ShowRacingReachedGoalOperation(SimpleMachineView view): base(view)
    {
        Skippable = false;
    }

    protected override IEnumerator Process()
    {
        if (View.Machine.Config.RacingConfigs == null)
        {
            Complete();
            yield break;
        }
        RacingFeature machineFeature = View.Machine.GetFeature<RacingFeature>();
        if (machineFeature == null)
        {
            yield break;
        }
        RacingFeatureDialogView racingFeatureDialogView = View.GetComponent<RacingFeatureDialogView>();
        if (racingFeatureDialogView == null)
        {
            yield break;
        }
        if (machineFeature.GoalReached)
        {
            racingFeatureDialogView.ShowEndGoalReachedDialog(machineFeature.ChosenContender.Placement);
            if (racingFeatureDialogView.EndGoalReachedDialog != null)
            {
                // Polls once per frame with no timeout, so the queue waits for as long as
                // PrizeCollected stays false.
                while (!racingFeatureDialogView.PrizeCollected)
                {
                    yield return null;
                }
            }
            else
            {
                // If the dialog reference is missing, the error is logged and the wait is skipped,
                // so Complete still runs and the queue keeps moving.
                Debug.LogError("EndGoalReachedDialog is not linked to prefab!  Ending operation queue early so game won't hang. Machine: " + View.Machine.Config.Name);
            }
        
            Complete();
        }
    }
}
