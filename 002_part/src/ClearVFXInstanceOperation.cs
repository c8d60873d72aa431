/*
 * Destroys every non-null GameObject in the caller's VFX list, then empties that list so it can be
 * refilled and cleared again; a null list is skipped.
 */
using Engine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ClearVFXInstanceOperation : MachineViewOperation
{
	public ClearVFXInstanceOperation(SimpleMachineView view, List<GameObject> vfxInstances)
		: base(view)
	{
		Skippable = false;
		VFXInstances = vfxInstances;
	}

	private List<GameObject> VFXInstances
	{
		get;
		set;
	}

	protected override IEnumerator Process()
	{
		if (VFXInstances != null)
		{
			for (int i = 0; i < VFXInstances.Count; ++i)
			{
				var vfx = VFXInstances[i];
				if (vfx != null)
				{
					GameObject.Destroy(vfx);
				}
			}

			VFXInstances.Clear();
		}

		Complete();
		yield break;
	}
}
