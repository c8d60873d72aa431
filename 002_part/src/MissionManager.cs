using System.Collections.Generic;
using Assets.SlotMachineLogic;
using Engine;

/// <summary>
/// The player's active mission and each mission's progress.
/// </summary>
public class MissionManager
{
    private static MissionManager instance;
    private readonly Dictionary<Mission, MissionData> m_data = new Dictionary<Mission, MissionData>();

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

    public Mission ActiveMission { get; set; }

    public MissionData GetMissionData(User user, Mission mission)
    {
        MissionData data;
        if (!m_data.TryGetValue(mission, out data))
        {
            data = new MissionData();
            m_data[mission] = data;
        }
        return data;
    }
}
