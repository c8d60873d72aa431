namespace Engine
{
    /// <summary>
    /// The chance that a payout or loss lands with a wild of this multiplier.
    /// </summary>
    public class WildPayout
    {
        public double Multiplier { get; set; }
        public double Chance { get; set; }
        public double MysteryChance { get; set; }
    }
}
