/*
 * Hypes a line only when its first NumSymbolsLandedBeforeHypeWinStarts positions match the leading
 * hype symbol.
 */
using Definitions;
using System.Collections.Generic;

namespace Engine
{
    public class LineHype : SetLineHype
    {
        /// <summary>
        /// Each of those positions must carry Symbols[0] by name, or a wild when IsWildCombinable
        /// is set. On an early false, reelHypes is empty; otherwise the base SetLineHype decides.
        /// Example: a threshold of 2 and the line A then wild, with wilds combinable, passes to the
        /// base.
        /// </summary>
        public override bool IsHyped(PaylineSymbols line, SlotConfig config, out List<bool> reelHypes)
        {
            int matchingSymbols = 0;
            reelHypes = new List<bool>();

            for (int i = 0; i < NumSymbolsLandedBeforeHypeWinStarts; i++)
            {
                if (Symbols[0].Name == line[i].Symbol.Name || (line[i].Symbol.IsWild() && IsWildCombinable))
                    matchingSymbols++;
            }

            if (matchingSymbols < NumSymbolsLandedBeforeHypeWinStarts)
                return false;

            return base.IsHyped(line, config, out reelHypes);
        }
    }
}
