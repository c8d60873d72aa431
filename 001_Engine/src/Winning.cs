namespace Engine
{
    /// <summary>
    /// One win of a spin: what it pays and the multiplier it pays with.
    /// </summary>
    public class Winning
    {
        public Payout Payout { get; set; }
        public double Multiplier { get; set; }
    }
}
