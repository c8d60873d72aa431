/*
 * Acts only for machines whose sticky pattern is one of the three wild variants: clears the user's
 * buffs for this machine and bet resource, then asks the view's StickyWildsFeatureView to clear
 * its wilds.
 */
using System.Collections;
using UnityEngine;

public class ClearStickyWildOperation : MachineViewOperation
{
	public ClearStickyWildOperation(SimpleMachineView view)
		: base(view)
	{
		Skippable = false;
	}

	protected override IEnumerator Process()
	{
		if (View.Machine.Config.StickyPattern != "Wilds" && View.Machine.Config.StickyPattern != "MeltingWilds" && View.Machine.Config.StickyPattern != "MeltingWildsSingleSymbol")
		{
			// Leaving early without Complete still finishes the operation, since AutoComplete
			// stays true.
			yield break;
		}

		UserManager.Instance.User.BuffManager.ClearBuffs(View.Machine.Config.Name, View.Machine.Config.BetResource);

		StickyWildsFeatureView stickyWildsFeatureView = View.GetComponent<StickyWildsFeatureView>();
		if (stickyWildsFeatureView == null)
		{
			yield break;
		}

		if (stickyWildsFeatureView != null)
		{
			stickyWildsFeatureView.ClearStickyWilds();
		}

		Complete();
	}
}
