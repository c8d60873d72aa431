/*
 * Stores a lobby card's color as one packed RGBA integer and reads each channel as a fraction of
 * 255.
 */
namespace Engine
{
    using Definitions;

    public class LobbyCardColor
    {
        public string MachineName { get; set; }
        public uint ColorRGBA { get; set; } // Uint for color being mapped in RGBA
        /// <summary>
        /// Red is the top byte. Example: 0xFF800000 gives red 1, green 128/255 (about 0.502), blue
        /// 0 and alpha 0.
        /// </summary>
        public float RedPercent { get { return (ColorRGBA >> 24 & 255) / 255f; } }
        public float GreenPercent { get { return (ColorRGBA >> 16 & 255) / 255f; } }
        public float BluePercent { get { return (ColorRGBA >> 8 & 255) / 255f; } }
        public float AlphaPercent { get { return (ColorRGBA >> 0 & 255) / 255f; } }
    }
}
