/*
 * Flattens the flush spawn data of every flush VFX result in the last spin into a private list,
 * then lets FlushVFXComponent write the entries left after filtering overlapping heights into a
 * caller-owned list that ClearFlushVFXOperation can later clear.
 */
using Engine;
using System.Collections.Generic;
using UnityEngine;

public class CalculateFlushVFXOperation : MachineViewOperation
{
	public CalculateFlushVFXOperation(SimpleMachineView view, Spin lastSpin, List<FlushSpawnDatum> finalFlushSpawnData)
		: base(view)
	{
		Skippable = false;

		LastSpin = lastSpin;
		UnfilteredFlushSpawnData = new List<FlushSpawnDatum>();
		FinalFlushSpawnData = finalFlushSpawnData;
		FlushVFXHelper = new FlushVFXComponent();
	}

	private Spin LastSpin
	{
		get;
		set;
	}

	private List<FlushSpawnDatum> UnfilteredFlushSpawnData
	{
		get;
		set;
	}

	private List<FlushSpawnDatum> FinalFlushSpawnData
	{
		get;
		set;
	}

	private FlushVFXComponent FlushVFXHelper
	{
		get;
		set;
	}
	
	protected override System.Collections.IEnumerator Process()
	{
		if (LastSpin == null)
		{
			Complete();
			yield break;
		}

		foreach (var flushVFXResult in LastSpin.Result.FlushVFXResults)
		{
			foreach (var flushSpawnDatum in flushVFXResult.FlushSpawnData)
			{
				UnfilteredFlushSpawnData.Add(flushSpawnDatum);
			}
		}

		// No Complete call follows; AutoComplete, true by default in MachineOperation, finishes
		// the operation once Process ends.
		FlushVFXHelper.FilterOverlappingHeightSpawnData(UnfilteredFlushSpawnData, FinalFlushSpawnData);
	}
}
