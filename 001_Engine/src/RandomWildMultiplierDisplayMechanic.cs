namespace Engine
{
    /// <summary>
    /// A random multiplier that the spin's wilds paid with, when it was active in the spin.
    /// </summary>
    public class RandomWildMultiplierDisplayMechanic : DisplayMechanic
    {
        public bool IsActiveInSpin { get; set; }
        public int Multiplier { get; set; }
    }
}
