/*
 * Looks for a super-symbol visual buff for this anticipation's first symbol at the expected size
 * and reports its X and size, or -1 for both when none fits.
 */
using System.Collections.Generic;

namespace Engine
{
    public class SuperSymbolAnticipation : Anticipation
    {
        public SuperSymbolAnticipation()
        {
        }

        public bool IsAnticipated(MachineSymbols symbols, List<Buff> buffs, out int reelIdx, out int size)
        {
            Symbol symbolToMatch = Symbols[0];

            // TrueSymbol is compared by reference, and the first matching buff is used.
            SuperSymbolVisualBuff buff = buffs.Find(b => b is SuperSymbolVisualBuff && (b as SuperSymbolVisualBuff).TrueSymbol == symbolToMatch) as SuperSymbolVisualBuff;

            // If we don't specify a size here, we assume that user expects 3x3
            int expectedSize = Count != 0 ? Count : 3;
            // A Count of 0 means an expected size of 3.
            if (buff == null || buff.Size != expectedSize)
            {
                reelIdx = -1;
                size = -1;
                return false;
            }

            reelIdx = buff.X;
            size = buff.Size;
            return true;
        }
    }
}
