using Definitions;
using System.Collections.Generic;

namespace Engine
{
    public class Hype
    {
        public List<Symbol> Symbols { get; set; }
        public string LineType { get; set; }
        public int Count { get; set; }
        public string HypeType { get; set; }
        public int NumSymbolsLandedBeforeHypeWinStarts { get; set; }
        public double HypeChanceOnWin { get; set; }
        public double HypeChanceOnLoss { get; set; }
        public int Weight { get; set; }
        public bool IsWildCombinable { get; set; }
        public float HypeSeconds { get; set; }  //how long the crowd holds this animation
        public string HitSound { get; set; }
        public List<bool> ReelHypes { get; set; }
        public int ID { get; set; }

        /// <summary>
        /// Checks if the passed symbol is a symbol that could be landed on the indexed reel
        /// </summary>
        /// <param name="config">Machine configuration</param>
        /// <param name="reelIndex">index of the reel</param>
        /// <param name="type">type of line hype (not set, ordered)</param>
        /// <returns>true if the symbol could be landed</returns>
        public bool SymbolValidInReel(SlotConfig config, int reelIndex, Hype type)
        {
            // Check each symbol in the config against the symbols in the current hype
            for (int i = 0; i < config.Layout.Count; i++)
            {
                foreach (var symbol in config.Layout[i])
                {
                    // for all possible symbols for the current reel
                    for (int j = 0; j < Symbols.Count; j++)
                    {
                        // Ordered hypes also require the symbol's index in the hype to equal the
                        // reel index, so symbol j counts only on reel j.
                        if (type is OrderedLineHype)
                        {
                            // If the reel or the symbols don't match, skip.
                            if (Symbols[j].Name != symbol.Symbol.Name || reelIndex != i || j != i) 
                                continue;
                            return true;
                        }
                        //else if not ordered
                        else
                        {
                            // If the reel or the symbols don't match, skip.
                            if (Symbols[j].Name != symbol.Symbol.Name || reelIndex != i) 
                                continue;
                            // Any matching name on the requested reel is enough here.
                            return true;
                        }
                    }
                }
            }
            //If the symbol is not a valid option for this reel, return false
            return false;
        }
    }
}
