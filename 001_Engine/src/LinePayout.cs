using Definitions;
using System;
using System.Linq;

namespace Engine
{
    public class LinePayout : Payout
    {
        /// <summary>
        /// Every position up to Count must match, and the next symbol must not, so only the longest
        /// payout applies.
        /// </summary>
        public virtual bool LineMatches(PaylineSymbols candidate, bool disableWildOnlyPayouts = false)
        {
            bool atLeastOneNonWild = false;

            for (int i = 0; i < Count; i++)
            {
                if (!SymbolMatch(candidate[i].Symbol, i))
                    return false;
                if (SymbolTrueMatch(candidate[i].Symbol, i))
                    atLeastOneNonWild = true;
            }

            // If the line continues with a matching symbol, a longer payout covers it and this one
            // is rejected.
            if (Count < candidate.Count)  // If the payout is shorter than the line, check for end-of-line. Payout is always shorter  than line in smartlines
            {
                // check for next symbol in the line to see if this payout should actually apply.
                if (SymbolMatch(candidate[Count].Symbol, Count))
                    return false;
            }

            // When wild-only payouts are disabled, at least one position must be the real symbol.
            if (disableWildOnlyPayouts && !atLeastOneNonWild)
                return false;

            return true;
        }

        public virtual bool SymbolMatch(Symbol candidate, int reel)
        {
            // A wild stands in for normal symbols, but not for wild or bonus payout symbols.
            bool wildMatch = candidate.IsWild();
            if (wildMatch)
            {
                if (Symbol.IsWild() || Symbol.Type == MachineConfig.MACHINE_TYPE_BONUS)
                    wildMatch = false;
            }
            return SymbolTrueMatch(candidate, reel) || wildMatch;
        }

        public virtual bool SymbolTrueMatch(Symbol candidate, int reel)
        {
            return (candidate.Name == Symbol.Name);
        }

        public double CalculatePayoutWithMultipliers(PaylineSymbols paylineSymbols, SlotConfig config)
        {
            double amount = Amount;
            // Fixed and non-credit payouts return the raw amount; credit payouts are scaled by the
            // line's multipliers.
            if (FixedPayout || !IsCredits) //fixed payouts are already multiplied by all multipliers, or are resources, skip.
                return amount;
            amount *= paylineSymbols.GetMultiplierTotal(config);
            return amount;
        }
    }
}
