using System.Collections.Generic;
using System.Linq;

namespace Engine
{
    public class WinningLine : Winning
    {
        public PaylineSymbols Symbols { get; set; }
        public Payline Payline { get; set; }

        /// <summary>
        /// The line's symbols, or with onlyMatching just those that make the win: a line payout
        /// matches its first Count reels.
        /// </summary>
        public IEnumerable<SymbolWithPosition> GetWinningPaylineSymbols(bool onlyMatching)
        {
            return onlyMatching ? Symbols.Take(Payout.Count) : Symbols;
        }
    }
}
