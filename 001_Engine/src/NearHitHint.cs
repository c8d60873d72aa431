namespace Engine
{
    /// <summary>
    /// The payout a losing spin nearly hit, and the reel and direction that would have hit it.
    /// </summary>
    public class NearHitHint
    {
        public Payout Payout { get; set; }
        public bool Downward { get; set; }
        public int ReelIndex { get; set; }
    }
}
