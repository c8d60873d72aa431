using Engine;

/// <summary>
/// A challenge from the game's data: reach Goal by spinning (Action "Spin", one a spin) or by
/// winning (Action "Win", the credits won) at MinBet or more, for Reward. Repeatable challenges
/// are the daily ones; the others are timed and come one after another.
/// </summary>
public class Challenge
{
    public string Key { get; set; }
    public string Name { get; set; }
    public string Action { get; set; }
    public double Goal { get; set; }
    public double MinBet { get; set; }
    public Resource Reward { get; set; }
    public bool Repeatable { get; set; }
}
