using System.Collections.Generic;
using System.Linq;
using Engine;
using UnityEngine;

/// <summary>
/// Shows a machine's reel flushes: an effect over a run of rows of a reel.
/// </summary>
public class FlushVFXComponent
{
    /// <summary>
    /// The flushes the reels show now: each run of at least the config's MinHeight of its symbol
    /// down one reel, among the rows the payline's disabled mask leaves on.
    /// </summary>
    public List<FlushSpawnDatum> FillVerticalGrid(FlushVFXConfig config, List<SimpleReelView> reels, int visibleSymbolsPerReel, Payline payline)
    {
        List<FlushSpawnDatum> data = new List<FlushSpawnDatum>();
        foreach (SimpleReelView reel in reels)
        {
            int runStart = 0;
            for (int row = 0; row <= visibleSymbolsPerReel; row++)
            {
                bool inRun = row < visibleSymbolsPerReel && !payline.DisabledMask[reel.ReelIndex][row] && reel.GetSymbolAtIndex(row).SymbolName == config.SymbolName;
                if (inRun)
                {
                    continue;
                }
                if (row - runStart >= config.MinHeight && row > runStart)
                {
                    data.Add(new FlushSpawnDatum() { X = reel.ReelIndex, Y = runStart, Height = row - runStart });
                }
                runStart = row + 1;
            }
        }
        return data;
    }

    /// <summary>
    /// Fills final with the flushes to show: where flushes on one reel overlap, only the tallest.
    /// </summary>
    public void FilterOverlappingHeightSpawnData(List<FlushSpawnDatum> unfiltered, List<FlushSpawnDatum> final)
    {
        final.Clear();
        foreach (FlushSpawnDatum datum in unfiltered.OrderByDescending(d => d.Height))
        {
            if (!final.Any(f => f.X == datum.X && f.Y < datum.Y + datum.Height && datum.Y < f.Y + f.Height))
            {
                final.Add(datum);
            }
        }
    }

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
