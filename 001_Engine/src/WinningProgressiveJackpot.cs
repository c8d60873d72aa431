namespace Engine
{
    /// <summary>
    /// A progressive jackpot win: the pot's value times the bet scale, paid in credits.
    /// </summary>
    public class WinningProgressiveJackpot : Winning
    {
        public WinningProgressiveJackpot(double payout, string jackpotType, double scale)
        {
            JackpotType = jackpotType;
            Multiplier = scale;
            Payout = new Payout() { RewardType = "Credits", Amount = payout * scale, Type = jackpotType, FixedPayout = true };
        }

        public string JackpotType { get; set; }
    }
}
