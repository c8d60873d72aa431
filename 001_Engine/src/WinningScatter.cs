/*
 * Holds a scatter win's positioned symbols and matched points, alongside the payout and multiplier
 * inherited from Winning.
 */
using System.Collections.Generic;

namespace Engine
{
    public class WinningScatter : Winning
    {
        public List<SymbolWithPosition> Symbols { get; set; }
        public List<Point2> Matches { get; set; }
    }
}
