/*
 * Plain data pairing a level number with a points amount held as a double.
 */
namespace Engine.Config
{
    public class VIPPointsConfig
    {
        public VIPPointsConfig() { }

        public int Level { get; set; }

        public double Points { get; set; }
    }
}
