namespace Engine
{
    /// <summary>
    /// Credits paid by a bonus game, scaled against a bet of 1.
    /// </summary>
    public class BonusWinning : Winning
    {
        public BonusWinning(double amount)
        {
            Multiplier = 1;
            Payout = new Payout() { RewardType = "Credits", Amount = amount, Type = "Bonus" };
        }
    }
}
