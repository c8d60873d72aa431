using System.Collections.Generic;

namespace Engine
{
    /// <summary>
    /// The symbols along one payline, one per reel, with the payline they were read from.
    /// </summary>
    public class PaylineSymbols : List<SymbolWithPosition>
    {
        public Payline Payline { get; set; }

        public bool ContainsAWild()
        {
            return Exists(s => s.Symbol.IsWild());
        }

        /// <summary>
        /// The product of the multipliers of the wilds on the line, so a 2x and a 3x wild give 6.
        /// A line without a multiplying wild gives 1.
        /// </summary>
        public double GetMultiplierTotal(SlotConfig config)
        {
            double total = 1;
            foreach (SymbolWithPosition position in this)
            {
                if (position.Symbol.IsWild() && position.Symbol.Multiplier > 0)
                {
                    total *= position.Symbol.Multiplier;
                }
            }
            return total;
        }
    }
}
