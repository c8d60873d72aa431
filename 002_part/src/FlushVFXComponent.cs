using System.Collections.Generic;
using Engine;
using UnityEngine;

/// <summary>
/// Shows a machine's reel flushes: an effect over a run of rows of a reel.
/// </summary>
public class FlushVFXComponent
{
    /// <summary>
    /// Spawns the flush effect of each datum on this reel, over its first row, and keeps it in
    /// instances so that it can be cleared.
    /// </summary>
    public void TrySpawnFlushSymbols(SimpleMachineView view, SimpleReelView reelView, List<FlushSpawnDatum> spawnData, List<GameObject> instances)
    {
        if (spawnData == null)
        {
            return;
        }

        foreach (FlushSpawnDatum datum in spawnData)
        {
            SimpleSymbol symbol = reelView.GetSymbolAtIndex(datum.Y);
            if (datum.X != reelView.ReelIndex || symbol == null)
            {
                continue;
            }

            GameObject instance = Util.InstantiateOnParent(view.LoadAsset<GameObject>(view.Machine.Config.Name + "Animations/VFX_Flush_" + datum.Height), reelView.transform);
            instance.transform.localPosition = symbol.transform.localPosition;
            instances.Add(instance);
        }
    }
}
