/*
 * Asks the view's WildBurstFeatureView to clean up; when the view has none, Process ends early and
 * AutoComplete finishes the operation anyway.
 */
using System.Collections;
using UnityEngine;

public class ClearWildBurstVFXInstanceOperation : MachineViewOperation
{
	public ClearWildBurstVFXInstanceOperation(SimpleMachineView view)
		: base(view)
	{
		Skippable = false;
	}

	protected override IEnumerator Process()
	{
		WildBurstFeatureView wildBurstFeatureView = View.GetComponent<WildBurstFeatureView>();
		if (wildBurstFeatureView == null)
		{
			yield break;
		}

		wildBurstFeatureView.CleanUp();

		Complete();
		yield break;
	}
}
