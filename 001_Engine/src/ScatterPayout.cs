using System.Collections.Generic;

namespace Engine
{
    /// <summary>
    /// Pays when at least Count of its symbol show anywhere in the window.
    /// </summary>
    public class ScatterPayout : Payout
    {
        /// <summary>
        /// Returns the matching positions, or null when fewer than Count show. Empty cells and
        /// cells under the disabled mask are passed over.
        /// </summary>
        public List<SymbolWithPosition> GetScatterMatches(MachineSymbols machine, MachineMask disabledMask)
        {
            List<SymbolWithPosition> matches = new List<SymbolWithPosition>();
            for (int x = 0; x < machine.Count; ++x)
            {
                for (int y = 0; y < machine[x].Count; ++y)
                {
                    Symbol symbol = machine[x][y];
                    if (symbol == null || symbol.Name != Symbol.Name || (disabledMask != null && disabledMask[x][y]))
                    {
                        continue;
                    }

                    matches.Add(new SymbolWithPosition() { Symbol = symbol, x = x, y = y });
                }
            }

            return matches.Count >= Count ? matches : null;
        }
    }
}
