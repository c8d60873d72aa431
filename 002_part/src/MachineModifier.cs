using System;
using System.Collections.Generic;

// This is a single modifier from the MachineModifiers.txt file.
public class MachineModifier
{
	public List<string> MachineNames;
	public float RTPModifier;
	
	public void ParseMachineModifierConfig(Dictionary<string, object> dataObject)
	{
		MachineNames = new List<string>();
		// Entries that are not strings end up as null names.
		if (dataObject.ContainsKey("Machines"))
		{
			var machineNames = dataObject["Machines"] as List<object>;
			foreach (var machineName in machineNames)
			{
				MachineNames.Add(machineName as string);
			}
		}
		// Accepts a number or a numeric string. A missing key gives 0, the same value as no
		// modifier at all.
		RTPModifier = dataObject.ContainsKey("RTPModifier") ? (float)Convert.ToDouble( dataObject["RTPModifier"] ) : 0.0f;
	}
}
