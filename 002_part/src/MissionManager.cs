using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Assets.SlotMachineLogic;
using Engine;

/// <summary>
/// The player's missions: the one in play, and each one's progress, saved as Missions.json beside
/// the player. The missions are read from Missions.json in the data folder.
/// </summary>
public class MissionManager
{
    private const string FILE = "Missions.json";

    private class SavedMissions
    {
        public string Active { get; set; }
        public Dictionary<string, MissionData> Data { get; set; } = new Dictionary<string, MissionData>();
    }

    private static MissionManager instance;
    private List<Mission> m_missions;
    private SavedMissions m_saved;
    private string m_savedFolder;

    public static MissionManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new MissionManager();
            }
            return instance;
        }
    }

    public List<Mission> Missions
    {
        get
        {
            if (m_missions == null)
            {
                string path = Path.Combine(ConfigManager.Instance.DataFolder, FILE);
                m_missions = File.Exists(path) ? JsonSerializer.Deserialize<List<Mission>>(File.ReadAllText(path)) : new List<Mission>();
            }
            return m_missions;
        }
    }

    public Mission ActiveMission
    {
        get { return Missions.FirstOrDefault(m => m.Name == Saved().Active); }
    }

    /// <summary>
    /// Puts a mission in play from its start, as the player picks it.
    /// </summary>
    public void StartMission(string name)
    {
        Saved().Active = name;
        Saved().Data[name] = new MissionData();
    }

    public MissionData GetMissionData(User user, Mission mission)
    {
        MissionData data;
        if (!Saved().Data.TryGetValue(mission.Name, out data))
        {
            data = new MissionData();
            Saved().Data[mission.Name] = data;
        }
        return data;
    }

    /// <summary>
    /// Moves the active mission on by a spin on the machine: counts the spin, starts the mission's
    /// clock, keeps the chains left, and marks it failed when its spins or time run out first.
    /// </summary>
    public void RecordSpin(User user, Spin spin, ISlotMachine machine)
    {
        Mission mission = ActiveMission;
        if (mission == null)
        {
            return;
        }

        MissionData data = GetMissionData(user, mission);
        EnsureTimerRunning(data);
        data.SpinsCompleted++;
        mission.RecordSpin(data, spin);
        BreakingChainsSlotFeature chains = machine.GetFeature<BreakingChainsSlotFeature>();
        if (chains != null)
        {
            data.ChainLayout = chains.Layout.DeepCopy();
        }
        UpdateMissionLimit(mission, data);
    }

    public bool IsReadyToComplete(User user, Mission mission)
    {
        MissionData data = GetMissionData(user, mission);
        return !data.Completed && mission.IsGoalMet(data);
    }

    public bool IsCompleted(User user, Mission mission)
    {
        return GetMissionData(user, mission).Completed;
    }

    public bool IsFailed(User user, Mission mission)
    {
        return GetMissionData(user, mission).Failed;
    }

    /// <summary>
    /// Pays the active mission's reward and takes it out of play.
    /// </summary>
    public void CompleteActiveMission()
    {
        Mission mission = ActiveMission;
        User user = UserManager.Instance.User;
        GetMissionData(user, mission).Completed = true;
        if (mission.Reward != null)
        {
            user.UpdateResource(mission.Reward.DeepCopy());
        }
        Saved().Active = null;
        UserManager.Instance.Save(true);
    }

    /// <summary>
    /// A mission whose goal is not met fails once its spin limit or its time is used up.
    /// </summary>
    public void UpdateMissionLimit(Mission mission, MissionData data)
    {
        bool outOfSpins = mission.SpinLimit > 0 && data.SpinsCompleted >= mission.SpinLimit;
        bool outOfTime = mission.TimeLimit > TimeSpan.Zero && DateTime.Now - data.FirstSpinTime >= mission.TimeLimit;
        data.Failed = !mission.IsGoalMet(data) && (outOfSpins || outOfTime);
    }

    /// <summary>
    /// Starts the mission's clock at its first spin.
    /// </summary>
    public void EnsureTimerRunning(MissionData data)
    {
        if (data.FirstSpinTime == default(DateTime))
        {
            data.FirstSpinTime = DateTime.Now;
        }
    }

    /// <summary>
    /// Leaves the active mission unfinished.
    /// </summary>
    public void EndActiveMission()
    {
        Saved().Active = null;
    }

    public void Save()
    {
        File.WriteAllText(Path.Combine(UserManager.Instance.SaveFolder, FILE), JsonSerializer.Serialize(Saved()));
    }

    private SavedMissions Saved()
    {
        string folder = UserManager.Instance.SaveFolder;
        if (m_saved == null || m_savedFolder != folder)
        {
            string path = Path.Combine(folder, FILE);
            m_saved = File.Exists(path) ? JsonSerializer.Deserialize<SavedMissions>(File.ReadAllText(path)) : new SavedMissions();
            m_savedFolder = folder;
            m_missions = null;
        }
        return m_saved;
    }
}
