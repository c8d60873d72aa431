/*
 * Spawns flush VFX across the reels at reel start. For each flush config, FlushVFXComponent builds
 * spawn data over the visible grid with the first payline, and equal entries are kept only once.
 * Entries whose heights overlap are filtered into the caller's FinalFlushSpawnData. Each reel then
 * spawns its flush symbols into the caller's FlushVFXInstances.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShowReelStartFlushOperation : MachineViewOperation
{
    #region Properties

    private List<Engine.FlushSpawnDatum> UnfilteredFlushSpawnData { get; set; }

    private List<Engine.FlushSpawnDatum> FinalFlushSpawnData { get; set; }

    private List<GameObject> FlushVFXInstances { get; set; }

    private FlushVFXComponent FlushVFXHelper { get; set; }

    #endregion

    #region Constructors

    /// <summary>
    /// The caller's two lists are handed straight to the helper rather than copied, so results land
    /// in lists the caller already holds.
    /// </summary>
    public ShowReelStartFlushOperation(SimpleMachineView view, List<GameObject> flushVFXInstances, List<Engine.FlushSpawnDatum> finalFlushSpawnData)
        : base(view)
    {
        Skippable = false;

        UnfilteredFlushSpawnData = new List<Engine.FlushSpawnDatum>();
        FinalFlushSpawnData = finalFlushSpawnData;
        FlushVFXInstances = flushVFXInstances;
        FlushVFXHelper = new FlushVFXComponent();
    }

    #endregion

    #region Operation
    protected override IEnumerator Process()
    {
        if (View.Machine.Config.FlushVFXConfigs == null)
        {
            Complete();
            yield break;
        }

        Engine.MachineSymbols symbols = new Engine.MachineSymbols();

        // build the list of spawn data from Config
        foreach (Engine.FlushVFXConfig flushConfig in Config.FlushVFXConfigs)
        {
            List<Engine.FlushSpawnDatum> spawnData = FlushVFXHelper.FillVerticalGrid(
                flushConfig,
                View.Reels,
                View.Machine.Config.VisibleSymbolsPerReel,
                View.Machine.Config.Paylines[0]
            );


            foreach (Engine.FlushSpawnDatum spawnDatum in spawnData)
            {
                // Contains compares with the datum's Equals, so an equal datum produced by a
                // second config is added only once. Each check scans the whole list.
                if (!UnfilteredFlushSpawnData.Contains(spawnDatum))
                {
                    UnfilteredFlushSpawnData.Add(spawnDatum);
                }
            }
        }
        FlushVFXHelper.FilterOverlappingHeightSpawnData(UnfilteredFlushSpawnData, FinalFlushSpawnData);

        // Populate the UI by spawning GameObject instances at the right locations
        foreach (SimpleReelView reelView in View.Reels)
        {
            FlushVFXHelper.TrySpawnFlushSymbols(View, reelView, FinalFlushSpawnData, FlushVFXInstances);
        }
    }
    #endregion

}
