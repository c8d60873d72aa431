using Engine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ClearVFXInstanceOperation : MachineViewOperation
{
	public ClearVFXInstanceOperation(SimpleMachineView view, List<GameObject> VFXs)
		: base(view)
	{
		Skippable = false;
		VFXInstances = VFXs;
	}

	private List<GameObject> VFXInstances
	{
		get;
		set;
	}

	protected override IEnumerator Process()
	{
		// A null list is allowed. The list is cleared in place so the caller's reference can be
		// refilled.
		if (VFXInstances != null)
		{
			for (int i = 0; i < VFXInstances.Count; ++i)
			{
				var VFX = VFXInstances[i];
				if (VFX != null)
				{
					GameObject.Destroy(VFX);
				}
			}

			VFXInstances.Clear();
		}

		Complete();
		yield break;
	}
}
