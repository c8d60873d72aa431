using System.Collections.Generic;
using Engine;
using Engine.Config;

/// <summary>
/// The game's own settings, read from Game.json in the data folder: what a new player starts
/// with, the bets of each level, which machines play beside each machine, the experiments and
/// the game-wide engine settings.
/// </summary>
public class GameData
{
    public double StartingCredits { get; set; }

    /// <summary>
    /// What else a new player holds, such as energy.
    /// </summary>
    public Dictionary<string, double> StartingResources { get; set; }

    /// <summary>
    /// The credits bet that earn one rocket card.
    /// </summary>
    public int RocketCardBet { get; set; }

    public List<Level> Levels { get; set; }

    /// <summary>
    /// The bets from each level up, keyed by level; a MachineBet without Names serves every
    /// machine.
    /// </summary>
    public Dictionary<int, List<MachineBet>> BetsByLevel { get; set; }

    public Dictionary<string, List<string>> SecondaryMachines { get; set; }

    public Dictionary<string, int> Experiments { get; set; }

    /// <summary>
    /// The progressive jackpot of each machine, by machine name.
    /// </summary>
    public Dictionary<string, ProgressiveJackpotConfig> ProgressiveJackpots { get; set; }

    public ManagedGameConfig ManagedGameConfig { get; set; }

    public bool DefaultToMinBet { get; set; }

    public int MaxFtueSeedsSpins { get; set; }

    /// <summary>
    /// The mastery tiers every machine has, lowest first, each with the biggest wins that make
    /// its levels.
    /// </summary>
    public List<MachineMasteryLevel> MasteryTiers { get; set; }
}
