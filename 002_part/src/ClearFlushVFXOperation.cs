/*
 * Undoes the flush VFX setup: empties the shared final spawn data list, destroys each remaining
 * flush VFX object, empties the instance list, then completes.
 */
using Engine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ClearFlushVFXOperation : MachineViewOperation
{
	public ClearFlushVFXOperation(SimpleMachineView view, List<GameObject> flushVFXInstances, List<FlushSpawnDatum> finalFlushSpawnData)
		: base(view)
	{
		Skippable = false;

		FlushVFXInstances = flushVFXInstances;
		FinalFlushSpawnData = finalFlushSpawnData;
	}

	private List<GameObject> FlushVFXInstances
	{
		get;
		set;
	}

	private List<FlushSpawnDatum> FinalFlushSpawnData
	{
		get;
		set;
	}
	
	protected override IEnumerator Process()
	{
		FinalFlushSpawnData.Clear();

		if (FlushVFXInstances != null)
		{
			for (int i = 0; i < FlushVFXInstances.Count; ++i)
			{
				var flushVFX = FlushVFXInstances[i];
				// Objects already destroyed compare equal to null in Unity and are skipped.
				if (flushVFX != null)
				{
					GameObject.Destroy(flushVFX);
				}
			}

			// Emptying the list leaves no references to destroyed objects for later runs.
			FlushVFXInstances.Clear();
		}

		Complete();
		yield break;
	}
}
