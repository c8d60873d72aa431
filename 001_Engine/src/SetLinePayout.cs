/*
 * Defines a line payout that accepts any symbol from a colon-separated set. PopulateSet must run
 * before matching, because it builds the list that SymbolTrueMatch and GetMatchingSymbols read.
 */
using System;
using System.Collections.Generic;

namespace Engine
{
    public class SetLinePayout : LinePayout
    {
        protected List<Symbol> SetSymbols;


        public SetLinePayout()
        {
        }

        public void PopulateSet(string SymbolString, List<Symbol> PossibleSymbols)
        {
            SetSymbols = new List<Symbol>();
            string[] splits = SymbolString.Split(':');

            foreach (string part in splits) 
            {
                // Names not found among PossibleSymbols are dropped without an error.
                Symbol match = PossibleSymbols.Find(s => s.Name == part);
                if (match != null)
                {
                    SetSymbols.Add(match);
                }
            }

            // At least one name must resolve, or indexing the empty list throws.
            Symbol = SetSymbols[0];
        }


        /// <summary>
        /// Matches by name only and ignores the reel.
        /// </summary>
        public override bool SymbolTrueMatch(Symbol candidate, int reel)
        {
            if (SetSymbols.Find(s => s.Name == candidate.Name) != null)
            {
                return true;
            }
            return false;
        }

        public override List<Symbol> GetMatchingSymbols()
        {
            return SetSymbols;
        }
    }
}
