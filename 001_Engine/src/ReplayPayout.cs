namespace Engine
{
    /// <summary>
    /// The chance that a payout is replayed ReplayCount more times.
    /// </summary>
    public class ReplayPayout
    {
        public int ReplayCount { get; set; }
        public double Chance { get; set; }
    }
}
