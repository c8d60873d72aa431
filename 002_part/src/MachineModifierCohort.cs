/*
 * Groups machine modifiers under a cohort name parsed from config and picks the modifier for a
 * machine: an entry naming the machine wins, otherwise one naming AllMachines applies.
 */
using System.Collections.Generic;
using UnityEngine;

public class MachineModifierCohort
{
	// This is the group of machines that applies to a given machine."
	public const string ALL_MACHINES = "AllMachines";
	
	// Public members
	public string Name;
	public List<MachineModifier> MachineModifiers = new List<MachineModifier>();
	
	public void ParseMachineModifierCohortConfig( Dictionary<string, object> dataObject )
	{
		Name =  dataObject.ContainsKey( "CohortName" ) ? dataObject[ "CohortName" ] as string : string.Empty;
		if ( dataObject.ContainsKey( "Modifiers" ) )
		{
			this.PopulateMachineModifiers( dataObject["Modifiers"] as List<object> );
		}
	}

	public void PopulateMachineModifiers( List<object> configList )
	{
		// Each call replaces the list rather than appending to it.
		MachineModifiers = new List<MachineModifier>();
		foreach ( var objectData in configList )
		{
			var machineModifier = new MachineModifier();
			machineModifier.ParseMachineModifierConfig( objectData as Dictionary<string, object> );
			MachineModifiers.Add( machineModifier );
		}	
	}

	// Hypothetically, if multiple machines configured, returns the specific machine / all machine modifier.
	public MachineModifier GetMachineModifier(string machineName)
	{
		// Example: with entries [AllMachines] then [M1], M1 gets the second entry and M2 the
		// first; if several entries name AllMachines, the last one seen is used, and null means no
		// entry applies.
		MachineModifier allMachineModifier = null;
		foreach (var machineModifier in MachineModifiers)
		{
			if (machineModifier.MachineNames.Contains(machineName))
			{
				return machineModifier;
			}
			if (machineModifier.MachineNames.Contains(ALL_MACHINES))
			{
				allMachineModifier = machineModifier;
			}
		}

		return allMachineModifier;
	}
}
