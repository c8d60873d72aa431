namespace Engine
{
    /// <summary>
    /// A jackpot paid in credits as its Payout.Amount.
    /// </summary>
    public class WinningJackpot : Winning
    {
    }
}
