using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Engine;
using Engine.Config;

/// <summary>
/// Reads the game's data from DataFolder: Game.json, and a workbook for each machine.
/// </summary>
public class ConfigManager
{
    private static ConfigManager instance;
    private string m_dataFolder = "data";
    private GameData m_data;
    private readonly Dictionary<string, SlotConfig> m_configs = new Dictionary<string, SlotConfig>();

    /// <summary>
    /// The bonus games' own loaders, by the game a workbook is named after: the workbooks do not
    /// tell the games apart by their tabs (PickRandom's and PickN's are alike), but each is named
    /// after its game, so a secondary machine named PickN reads PickN.xls as a PickNConfig. A
    /// workbook named after none of them is a slot machine's.
    /// </summary>
    private static readonly Dictionary<string, Func<Stream, MachineConfig>> BonusLoaders = new Dictionary<string, Func<Stream, MachineConfig>>
    {
        { "PickRandom", s => new PickRandomConfig(s) },
        { "PickN", s => new PickNConfig(s) },
        { "PickMatchThree", s => new PickMatchThreeBonusConfig(s) },
        { "PreFSWheel", s => new PreFSWheelConfig(s) },
        { "MemoryWheel", s => SimpleMemoryWheelConfig.FromFile(s) },
        { "MegaWheel", s => new MegaWheelConfig(s) },
        { "ConsumeOne", s => new ConsumeOneConfig(s) },
        { "FindPair", s => new FindPairConfig(s) },
        { "DealNoDeal", s => new DealNoDealConfig(s) }
    };

    public static ConfigManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ConfigManager();
            }
            return instance;
        }
    }

    /// <summary>
    /// Pointing at another folder reads the game's data and machines from there anew.
    /// </summary>
    public string DataFolder
    {
        get { return m_dataFolder; }
        set
        {
            if (value != m_dataFolder)
            {
                m_dataFolder = value;
                m_data = null;
                m_configs.Clear();
            }
        }
    }

    /// <summary>
    /// The game's settings; reading them also hands the engine's settings to GameConfig.
    /// </summary>
    public GameData Data
    {
        get
        {
            if (m_data == null)
            {
                m_data = JsonSerializer.Deserialize<GameData>(File.ReadAllText(Path.Combine(DataFolder, "Game.json")));
                GameConfig.Instance.ProgressiveJackpotConfigs = m_data.ProgressiveJackpots ?? new Dictionary<string, ProgressiveJackpotConfig>();
                GameConfig.Instance.DefaultToMinBet = m_data.DefaultToMinBet;
                GameConfig.Instance.ManagedGameConfig = m_data.ManagedGameConfig ?? new ManagedGameConfig();
                GameConfig.Instance.MaxFtueSeedsSpins = m_data.MaxFtueSeedsSpins;
            }
            return m_data;
        }
    }

    /// <summary>
    /// The machines' configs read so far, by machine name; a machine built in code is added here.
    /// </summary>
    public Dictionary<string, SlotConfig> Configs
    {
        get { return m_configs; }
    }

    /// <summary>
    /// A machine's config, read from its workbook the first time it is asked for. A workbook
    /// that lists its paylines is a multi-line machine's; the single-line workbook has none.
    /// </summary>
    public SlotConfig LoadSlotConfig(string machineName)
    {
        SlotConfig config;
        if (!m_configs.TryGetValue(machineName, out config))
        {
            byte[] workbook = File.ReadAllBytes(Path.Combine(DataFolder, machineName + ".xls"));
            if (SheetNames(workbook).Contains("Paylines"))
            {
                config = new SlotConfig(new MemoryStream(workbook));
            }
            else
            {
                config = new SingleLineSlotConfig(new MemoryStream(workbook));
            }
            m_configs[machineName] = config;
        }
        return config;
    }

    private static List<string> SheetNames(byte[] workbook)
    {
        List<string> names = new List<string>();
        using (Excel.IExcelDataReader reader = Excel.ExcelReaderFactory.CreateBinaryReader(new MemoryStream(workbook)))
        {
            do
            {
                names.Add(reader.Name);
            } while (reader.NextResult());
        }
        return names;
    }

    public List<MachineConfig> LoadSecondaryConfigs(string machineName)
    {
        List<string> names;
        if (Data.SecondaryMachines == null || !Data.SecondaryMachines.TryGetValue(machineName, out names))
        {
            return new List<MachineConfig>();
        }
        return names.Select(n => IsBonusGame(n) ? LoadBonusConfig(n) : LoadSlotConfig(n)).ToList();
    }

    /// <summary>
    /// Whether the machine's workbook is a bonus game's rather than a slot machine's.
    /// </summary>
    public static bool IsBonusGame(string machineName)
    {
        return BonusLoaders.ContainsKey(machineName);
    }

    private MachineConfig LoadBonusConfig(string machineName)
    {
        using (Stream workbook = File.OpenRead(Path.Combine(DataFolder, machineName + ".xls")))
        {
            return BonusLoaders[machineName](workbook);
        }
    }

    /// <summary>
    /// The bets of the highest level entry at or below the level, for the machine: the entry
    /// naming it, or with a null machine the entry naming none. Null when there is none.
    /// </summary>
    public List<Bet> GetBetsForLevel(int level, string machineName)
    {
        foreach (KeyValuePair<int, List<MachineBet>> entry in Data.BetsByLevel.Where(e => e.Key <= level).OrderByDescending(e => e.Key))
        {
            MachineBet bets = entry.Value.FirstOrDefault(b => machineName == null ? b.Names == null || b.Names.Count == 0 : b.Names != null && b.Names.Contains(machineName));
            if (bets != null)
            {
                return bets.Bets;
            }
        }
        return null;
    }
}
