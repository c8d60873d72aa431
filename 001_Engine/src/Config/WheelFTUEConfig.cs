/*
 * Plain data pairing a wheel FTUE type and an attempt number with a result string.
 */
namespace Engine.Config
{    
    public class WheelFTUEConfig
    {
        public WheelFTUEConfig() { }

        public WheelFTUEType Type { get; set; }

        public int Attempt { get; set; }

        public string Result { get; set; }
    }
}
