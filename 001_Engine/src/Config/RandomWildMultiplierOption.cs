/*
 * Plain data pairing an integer multiplier with an integer weight.
 */
namespace Engine.Config
{
    public class RandomWildMultiplierOption
    {
        public RandomWildMultiplierOption() { }

        public int Multiplier { get; set; }

        public int Weight { get; set; }
    }
}
