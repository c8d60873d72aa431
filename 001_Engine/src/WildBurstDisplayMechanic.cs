using System.Collections.Generic;
using Engine.Config;

namespace Engine
{
    /// <summary>
    /// A wild burst: each point turns the cells of Shape, anchored there, into WildSymbol.
    /// </summary>
    public class WildBurstDisplayMechanic : DisplayMechanic
    {
        public List<Point> Points { get; set; }
        public Symbol WildSymbol { get; set; }
        public WildBurstShape Shape { get; set; }
        public bool UseSingleVFX { get; set; }
    }
}
