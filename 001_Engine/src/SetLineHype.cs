/*
 * Marks which reels of a payline should show hype while a run of set symbols builds from the left.
 * For each reel, the reel's hype eligibility is kept only if enough matches have landed, the run
 * is unbroken and the win is not yet complete. It returns true when any reel ends up hyped.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Engine
{
    public class SetLineHype : Hype
    {
        #region Public Methods
        public SetLineHype()
        {
        }

        public virtual bool IsHyped(PaylineSymbols line, SlotConfig config,
                                                        out List<bool> reelHypes)
        {
            reelHypes = new List<bool>();
            int numTrueMatches = 0;
            bool runBroken = false;
            for (int j = 0; j < line.Count; j++)
            {
                bool hype = false;
                reelHypes.Add(hype);
                hype = SymbolValidInReel(config, j, this);
                int oldMatches = numTrueMatches;
                for (int i = 0; i < Symbols.Count; i++)
                {
                    // Counts once per entry in Symbols, so a combinable wild adds Symbols.Count
                    // matches on one reel.
                    if (Symbols[i].Name == line[j].Symbol.Name || (line[j].Symbol.IsWild() && IsWildCombinable))
                    {
                        numTrueMatches++;
                    }
                    
                }
                // Example: with the threshold 2, Count 3 and a line A A B C, reel 2 keeps its
                // eligibility, reel 3 is cleared because j >= Count, and the method returns true
                // if reel 2 was eligible.
                if (numTrueMatches >= NumSymbolsLandedBeforeHypeWinStarts && j >= NumSymbolsLandedBeforeHypeWinStarts)
                {
                    reelHypes[j] = hype;
                }

                if (numTrueMatches >= Count || j >= Count || runBroken)
                {
                    reelHypes[j] = false;
                }

                // runBroken is set after this reel's checks, so a reel that breaks the run can
                // still be hyped and only later reels are cleared.
                if (oldMatches == numTrueMatches)
                {
                    runBroken = true;
                }
            }
            if (numTrueMatches < NumSymbolsLandedBeforeHypeWinStarts)
                return false;

            if (reelHypes.Contains(true))
            {
                return true;
            }

            return false;
        }
        #endregion
    }
}
