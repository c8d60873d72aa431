namespace Engine
{
    /// <summary>
    /// One slice of a wheel: what it pays per unit of bet, how likely it is, and its jackpot kind.
    /// </summary>
    public class MegaWheelPayout : SpinningWheelSlice
    {
        public double BetMultiplier { get; set; }
        public double Weight { get; set; }
        public string WedgeColor { get; set; }
        public string JackpotType { get; set; }
    }
}
