using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Engine
{
    /// <summary>
    /// Places a super symbol of Size by Size cells over the spin's true symbol.
    /// </summary>
    public class SuperSymbolVisualBuff : Buff
    {
        public bool IsTeasedMiss { get; set; }

        // Coordinates of where the super symbol *starts*
        public int X { get; set; }
        public int Y { get; set; }

        public int Size { get; set; }

        // The super symbol (2x2 or 3x3) that makes up the actual final result
        // This is drawn on top of our TrueSymbol
        public Symbol SuperSymbol { get; set; }

        // The result of the actual spin (i.e. all we could've ended up in without the Super Symbol Strip replacing symbols
        // This is drawn using our base strips (without any blockages from super symbols)
        public Symbol TrueSymbol { get; set; }

        // Offset of symbols that make up a tease
        public List<int> TeaseOffsets { get; set; }

        public SuperSymbolVisualBuff()
        {
        }
    }
}
