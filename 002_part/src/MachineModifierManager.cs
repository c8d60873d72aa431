/*
 * Singleton holding cohorts and their machine modifier cohorts, loaded first from the app or disk
 * copy and then replaced by a web copy when one arrives. GetRTPModifier picks the first cohort
 * whose conditions hold, finds the modifier cohort with the same name, and returns that cohort's
 * modifier for the machine, or 0. CONFIG_LOADED_FROM and lastLoadedVersion record the source and
 * version applied last.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MachineModifierManager
{
	public static MachineModifierManager Instance
	{
		get {
			if (instance == null)
			{
				instance = new MachineModifierManager();
			}

			return instance;
		}
	}
	
	public static int LastLoadedVersion
	{
		get { return lastLoadedVersion; }
	}
	
	public const string CONFIG_NAME = "MachineModifiers.txt";
	public static string CONFIG_LOADED_FROM;
	
	public bool Loaded;

	/// <summary>
	/// Holds -2 until PopulateConfigData first runs.
	/// </summary>
	protected static int lastLoadedVersion = -2;
	private static MachineModifierManager instance;
	private List<Cohort> m_cohorts = new List<Cohort>();
	private List<MachineModifierCohort> m_machineModifierCohorts = new List<MachineModifierCohort>();

	public void Init()
	{
		// The local copy loads synchronously so data is available at once; the web load then runs
		// as a coroutine and overwrites it if it succeeds.
		LoadFromDisk();
		
		UnityRunner.Instance.StartCoroutine( LoadFromWeb() );
	}

	public IEnumerator LoadFromWeb()
	{
		// Seconds since the Unix epoch, appended as a query value so each request URL differs.
		int timestamp = (int)System.DateTime.UtcNow.Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds;
		using (var remoteFile = new WWW( PlatformConstants.REMOTE_GAME_BASE + "/Content/" + PlatformConstants.GAME_VERSION + "/" + CONFIG_NAME + "?t=" + timestamp))
		{
			yield return remoteFile;
			
			var webConfigObject = Util.LoadDeserializedConfigObjectFromWeb(remoteFile, CONFIG_NAME);
			// When the helper returns null, the data already loaded stays in place.
			if (webConfigObject == null)
				yield break;
			PopulateConfigData(webConfigObject);
			CONFIG_LOADED_FROM = "Web";
		}
	}
	
	public void LoadFromDisk()
	{
		// Load initial data from app.
		var appConfigObject = Util.LoadDeserializedConfigObjectFromApp( "MachineModifiers" );
		
		// Override with data from disk, if it exists.
		var diskConfigObject = Util.LoadDeserializedConfigObjectFromDisk(CONFIG_NAME);

		// Check if the data from disk is newer version than the data from the app.
		if (diskConfigObject != null && Util.IsNewerVersionThan(diskConfigObject, appConfigObject))
		{
			// The disk copy is used only when present and newer than the app copy; otherwise the
			// bundled app copy applies.
			this.PopulateConfigData(diskConfigObject);
			CONFIG_LOADED_FROM = "Disk";
		}
		else
		{
			this.PopulateConfigData(appConfigObject);
			CONFIG_LOADED_FROM = "App";
		}
	}

	public void PopulateConfigData(Dictionary<string, object> configObject)
	{
		// A section missing from the config keeps the previous list, but the version and Loaded
		// flag are still updated.
		if (configObject.ContainsKey("Cohorts"))
		{
			this.PopulateCohortsConfigData(configObject["Cohorts"] as List<object>);
		}
		
		if (configObject.ContainsKey("MachineModifierCohorts"))
		{
			this.PopulateMachineModifierData(configObject["MachineModifierCohorts"] as List<object>);
		}
		
		lastLoadedVersion = Util.GetVersionFromObject(configObject);
		Loaded = true;
	}
	
	public void PopulateCohortsConfigData(List<object> configList)
	{	
		m_cohorts = new List<Cohort>();
		foreach (var objectData in configList)
		{
			var cohort = new Cohort();
			cohort.ParseCohortConfig(objectData as Dictionary<string, object>);
			m_cohorts.Add(cohort);
		}	
	}

	public void PopulateMachineModifierData(List<object> configList)
	{
		m_machineModifierCohorts = new List<MachineModifierCohort>();
		foreach (var objectData in configList)
		{
			var machineModifierCohort = new MachineModifierCohort();
			machineModifierCohort.ParseMachineModifierCohortConfig(objectData as Dictionary<string, object>);
			m_machineModifierCohorts.Add(machineModifierCohort);
		}
	}
	
	// Really, only the first valid cohort is used.
	private Cohort GetFirstValidCohort()
	{
		foreach (var cohort in m_cohorts)
		{
			if (Condition.AreConditionsValid(cohort.Conditions))
			{
				return cohort;
			}
		}
		return null;
	}
	
	private MachineModifierCohort GetFirstValidMachineModifierForCohort()
	{
		var currentCohort = GetFirstValidCohort();
		if (currentCohort == null)
		{
			return null;
		}

		// Matching is by exact name equality between the cohort and the modifier cohort; none
		// found yields null.
		return m_machineModifierCohorts.FirstOrDefault(data => data.Name == currentCohort.Name);
	}

	public float GetRTPModifier(string machineName)
	{
		var cohort = GetFirstValidMachineModifierForCohort();
		if (cohort != null)
		{
			var machineModifier = cohort.GetMachineModifier(machineName);
			if (machineModifier != null)
			{
				return machineModifier.RTPModifier;
			}
		}

		// 0 is returned when no cohort is valid, no modifier cohort matches, or no modifier covers
		// the machine.
		return 0.0f;
	}
}
