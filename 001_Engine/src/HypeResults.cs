using System.Collections.Generic;

namespace Engine
{
    /// <summary>
    /// The data handed out when a hype fires: symbols, duration, sound, type and which reels hype.
    /// </summary>
    public class HypeResults
    {
        public List<Symbol> Symbols { get; set; }
        public float HypeSeconds { get; set; }  //how long the crowd holds this animation
        public string HitSound { get; set; }
        public string HypeType { get; set; }
        public List<bool> ReelHypes { get; set; }
    }
}
