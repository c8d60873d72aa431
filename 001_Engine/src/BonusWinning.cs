namespace Engine
{
    /// <summary>
    /// A win paid by a bonus game, scaled against a bet of 1.
    /// </summary>
    public class BonusWinning : Winning
    {
    }
}
