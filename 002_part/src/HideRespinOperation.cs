/*
 * Tears down every VFX object held in ShowRespinOperation's shared static per-reel lists, whether
 * this operation is skipped or completes.
 */
using System;
using Engine;
using UnityEngine;

/// <summary>
/// Destroys all of the spawned respin VFX.
/// </summary>
public class HideRespinOperation : MachineViewOperation
{
    #region Constructor

    public HideRespinOperation(SimpleMachineView view)
        : base(view)
    {
        Skippable = true;
    }

    protected override void OnSkippedOrCompleted()
    {
        foreach (var listOfGameObjects in ShowRespinOperation.SpawnedObjects)
        {
            foreach (GameObject go in listOfGameObjects)
            {
                if (go != null)
                {
                    // The object is detached from its reel before Destroy runs, because Destroy
                    // only takes effect later in the frame.
                    go.transform.parent = null;
                    UnityEngine.Object.Destroy(go);
                }
            }
            // Each inner list is emptied but kept, so its index still matches its reel for the
            // next respin spawn.
            listOfGameObjects.Clear();
        }
    }
    #endregion

}
