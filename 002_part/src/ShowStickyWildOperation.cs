/*
 * On a secondary machine whose sticky pattern is one of the three wild patterns, initialises the
 * StickyWildsFeatureView and completes. Otherwise it ends early.
 */
using System.Collections;
using System.Collections.Generic;
using Engine;
using UnityEngine;

public class ShowStickyWildOperation : MachineViewOperation
{
    public ShowStickyWildOperation(SimpleMachineView view): base(view)
    {
        Skippable = false;
    }

    protected override IEnumerator Process()
    {
        // Pattern names are compared exactly, so any other value or different casing skips the
        // feature.
        if (!View.IsSecondaryMachine() || (View.Machine.Config.StickyPattern != "Wilds" && 
                                           View.Machine.Config.StickyPattern != "MeltingWilds" &&
                                           View.Machine.Config.StickyPattern != "MeltingWildsSingleSymbol"))
        {
            yield break;
        }
        StickyWildsFeatureView view = View.GetComponent<StickyWildsFeatureView>();
        if (view == null)
        {
            yield break;
        }
        view.Init();

        Complete();
    }
}
