using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;
using Engine;

/// <summary>
/// The player of this session, saved as Player.json in SaveFolder with the player's missions and
/// challenges. A player with no save starts with the game data's credits, resources and first
/// level.
/// </summary>
public class UserManager
{
    private const string SAVE_FILE = "Player.json";

    private static UserManager instance;
    private string m_saveFolder = "save";
    private User m_user;

    public static UserManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new UserManager();
            }
            return instance;
        }
    }

    public UserManager()
    {
        MachinesPlayedThisSession = new List<string>();
    }

    /// <summary>
    /// Pointing at another folder loads the player saved there, or starts a new one.
    /// </summary>
    public string SaveFolder
    {
        get { return m_saveFolder; }
        set
        {
            m_saveFolder = value;
            m_user = null;
            MachinesPlayedThisSession.Clear();
        }
    }

    public User User
    {
        get
        {
            if (m_user == null)
            {
                m_user = Load();
            }
            return m_user;
        }
    }

    public string LastMachineSpunInSession { get; set; }

    public List<string> MachinesPlayedThisSession { get; private set; }

    public int GetExperiment(string name)
    {
        Dictionary<string, int> experiments = ConfigManager.Instance.Data.Experiments;
        int value;
        return experiments != null && experiments.TryGetValue(name, out value) ? value : 0;
    }

    /// <summary>
    /// Whole days since the player first played.
    /// </summary>
    public double GetPlayerTenureDays()
    {
        return Math.Floor((DateTime.Now - User.Stats.InstallDate.Value).TotalDays);
    }

    /// <summary>
    /// The bet the player had, or the machine's least bet for a new player.
    /// </summary>
    public double GetDefaultBet(SlotConfig config)
    {
        return User.BetAmount > 0 ? User.BetAmount : config.MinBet;
    }

    /// <summary>
    /// Opening a machine starts it on its primary machine: what the player held of the secondary
    /// machines' bet resources (free spins left over) is dropped.
    /// </summary>
    public void ResetBonuses(SlotConfig config, List<MachineConfig> secondaryConfigs)
    {
        foreach (MachineConfig secondary in secondaryConfigs ?? new List<MachineConfig>())
        {
            if (secondary.BetResource != config.BetResource)
            {
                User.SetResource(secondary.BetResource, 0);
            }
        }
    }

    /// <summary>
    /// Once the player's Exp reaches the level's RequiredExp, the player moves to the next level
    /// of the game data and plays its bets.
    /// </summary>
    public void UpdateLevel()
    {
        Level next = ConfigManager.Instance.Data.Levels.FirstOrDefault(l => l.LevelNum == User.Level.LevelNum + 1);
        if (next != null && User.Exp >= User.Level.RequiredExp)
        {
            User.Level = next.DeepCopy();
        }
    }

    public double GetHighestWinForMachine(string machineName)
    {
        return User.GetResource(machineName + "_BiggestWin").Count;
    }

    /// <summary>
    /// Keeps the win as the machine's biggest when it beats it, and says whether it did.
    /// </summary>
    public bool WinUpdatesBiggestWinForMachineMastery(string machineName, double win)
    {
        if (win <= GetHighestWinForMachine(machineName))
        {
            return false;
        }
        User.SetResource(machineName + "_BiggestWin", win);
        return true;
    }

    /// <summary>
    /// The tier the machine's biggest win stands in: the first tier whose every threshold it has
    /// not yet reached, or the top tier.
    /// </summary>
    public MachineMasteryLevel GetMasteryLevelForMachine(string machineName)
    {
        List<MachineMasteryLevel> tiers = ConfigManager.Instance.Data.MasteryTiers;
        double highest = GetHighestWinForMachine(machineName);
        int tier = 0;
        while (tier < tiers.Count - 1 && tiers[tier].Thresholds.All(t => t <= highest))
        {
            tier++;
        }

        return new MachineMasteryLevel()
        {
            Name = tiers[tier].Name,
            LevelName = (tier + 1).ToString(),
            Level = tiers[tier].Thresholds.Count(t => t <= highest),
            Thresholds = tiers[tier].Thresholds,
            NextLevel = tier + 1 < tiers.Count ? new MachineMasteryLevel() { Name = tiers[tier + 1].Name, LevelName = (tier + 2).ToString(), Thresholds = tiers[tier + 1].Thresholds } : null
        };
    }

    public void Save(bool force)
    {
        Directory.CreateDirectory(SaveFolder);
        File.WriteAllText(Path.Combine(SaveFolder, SAVE_FILE), JsonSerializer.Serialize(User, SaveOptions()));
        MissionManager.Instance.Save();
        ChallengeManager.Instance.Save();
    }

    private User Load()
    {
        string path = Path.Combine(SaveFolder, SAVE_FILE);
        if (File.Exists(path))
        {
            return JsonSerializer.Deserialize<User>(File.ReadAllText(path), SaveOptions());
        }

        GameData data = ConfigManager.Instance.Data;
        User user = new User() { Level = data.Levels.First().DeepCopy() };
        user.Credits = data.StartingCredits;
        foreach (KeyValuePair<string, double> resource in data.StartingResources ?? new Dictionary<string, double>())
        {
            user.SetResource(resource.Key, resource.Value);
        }
        user.Stats.InstallDate = DateTime.Now;
        return user;
    }

    /// <summary>
    /// The buffs of a machine in play are not saved; the machine clears them when it is left.
    /// </summary>
    private static JsonSerializerOptions SaveOptions()
    {
        DefaultJsonTypeInfoResolver resolver = new DefaultJsonTypeInfoResolver();
        resolver.Modifiers.Add(info =>
        {
            foreach (JsonPropertyInfo property in info.Properties.Where(p => p.PropertyType == typeof(BuffManager)).ToList())
            {
                info.Properties.Remove(property);
            }
        });
        return new JsonSerializerOptions() { TypeInfoResolver = resolver, WriteIndented = true };
    }
}
