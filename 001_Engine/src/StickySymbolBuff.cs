using System.Xml.Serialization;

namespace Engine
{
    /// <summary>
    /// Holds one symbol pinned at a grid cell, with X counted from the left and Y from the bottom.
    /// </summary>
    public class StickySymbolBuff : ResultLayoutAdjustmentBuff
    {
        public Symbol StuckSymbol { get; set; }

        /// <summary>
        /// X = 0 most left, 1 is second left ... etc
        /// </summary>
        public int X { get; set; }
        /// <summary>
        /// Y = 0 most bottom, 1 is second bottom ... etc
        /// </summary>
        public int Y { get; set; }
    }
}
