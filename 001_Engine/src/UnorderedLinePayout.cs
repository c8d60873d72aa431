/*
 * A line payout that pays when enough positions on a line hold any symbol from a set, in any order
 * and position. PopulateSet builds the set from a colon-separated name string; the match overrides
 * then test membership by name and fall back to LinePayout's behaviour until a set has been built.
 */
using System;
using System.Collections.Generic;

namespace Engine
{
    public class UnorderedLinePayout : LinePayout
    {
        protected List<Symbol> SetSymbols;

        public UnorderedLinePayout() { }

        public void PopulateSet(string SymbolString, List<Symbol> PossibleSymbols)
        {
            SetSymbols = new List<Symbol>();

            string[] symbols = SymbolString.Split(':');

            foreach (string part in symbols)
            {
                // Names not found among the possible symbols are dropped without error.
                Symbol candidate = PossibleSymbols.Find(s => s.Name == part);
                if (candidate != null)
                {
                    SetSymbols.Add(candidate);
                }
            }

            // The first resolved symbol becomes the payout's Symbol, so at least one name must
            // resolve or indexing the empty list throws.
            this.Symbol = SetSymbols[0];
        }

        public override bool LineMatches(PaylineSymbols candidate, bool disableWildOnlyPayouts = false)
        {
            int matches = 0;
            // Counts matches over every position rather than a run from the first reel: with Count
            // 3 and set {A, B, C}, the line A, x, B, x, C pays.
            for (int i = 0; i < candidate.Count; i++)
            {
                if (this.SymbolMatch(candidate[i].Symbol, i))
                {
                    matches++;
                }
            }
            return matches >= Count;
        }

        public override bool SymbolMatch(Symbol candidate, int reel)
        {
            return SymbolTrueMatch(candidate, reel);
        }

        public override bool SymbolTrueMatch(Symbol candidate, int reel)
        {
            if (SetSymbols == null)
            {
                return base.SymbolTrueMatch(candidate, reel);
            }
            // SymbolMatch calls this directly, so once a set exists a symbol matches only by name
            // membership and the reel index is unused.
            return SetSymbols.Find(s => s.Name == candidate.Name) != null;
        }

        public override List<Symbol> GetMatchingSymbols()
        {
            if (SetSymbols == null)
            {
                return base.GetMatchingSymbols();
            }
            // Hands back the stored set list itself, not a copy.
            return SetSymbols;
        }
    }
}
