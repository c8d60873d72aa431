using System.Collections.Generic;

namespace Engine
{
    /// <summary>
    /// A rule that teases the remaining reels once Count - 1 of its symbols have landed.
    /// </summary>
    public class Anticipation
    {
        public List<Symbol> Symbols { get; set; }
        public int Count { get; set; }
        public bool SkipWild { get; set; }
        public string HitSound { get; set; }
        public string MatchSound { get; set; }
        public int RequiredSymbolCountForVFX { get; set; }
    }
}
