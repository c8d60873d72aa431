/*
 * Holds a cohort parsed from a config dictionary, its name and the conditions that select it;
 * missing keys yield an empty name or empty condition list.
 */
using System.Collections.Generic;

public class Cohort
{
	// Public members
	public string Name;
	public List<Condition> Conditions;

	public void ParseCohortConfig(Dictionary<string, object> dataObject)
	{
		Name = dataObject.ContainsKey("CohortName") ? dataObject["CohortName"] as string : string.Empty;
		Conditions = dataObject.ContainsKey("Conditions") ? Condition.ParseConditions(dataObject["Conditions"] as List<object>, string.Empty) : new List<Condition>();
	}
}
