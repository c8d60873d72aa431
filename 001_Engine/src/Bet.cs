namespace Engine
{
    /// <summary>
    /// One bet a player may choose.
    /// </summary>
    public class Bet
    {
        public double BetAmount { get; set; }
    }
}
