using System.Collections.Generic;

namespace Engine
{
    /// <summary>
    /// The reels a spin teases, the symbols that set them off and the sounds to play.
    /// </summary>
    public class AnticipationResults
    {
        public List<int> Reels { get; set; }
        public List<Point2> Symbols { get; set; }
        public List<SuperSymbolAnticipationResult> SuperSymbols { get; set; }
        public string HitSound { get; set; }

        /// <summary>
        /// A hit sound for each reel, in reel order; without one a reel plays HitSound.
        /// </summary>
        public List<string> PerReelHitSounds { get; set; }
        public string MatchSound { get; set; }
        public int RequiredSymbolCountForVFX { get; set; }
    }
}
