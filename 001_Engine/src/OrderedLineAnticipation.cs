/*
 * Checks a payline for an ordered set landing, with reel i matching Symbols[i] or a wild, and
 * lists the reels after the first Count-1 matches as the ones to anticipate.
 */
using System.Collections.Generic;

namespace Engine
{
    public class OrderedLineAnticipation : Anticipation
    {
        /// <summary>
        /// Like LineAnticipation, but reel i must show Symbols[i]: the set has to land in order.
        /// </summary>
        public bool IsAnticipated(PaylineSymbols line, out List<int> pos, out List<Point2> anticipatingSymbols, MachineMask disabledMask)
        {
            bool didSpin = false;
            pos = new List<int>();
            anticipatingSymbols = new List<Point2>();

            for (int i = 0; i < line.Count && i < Symbols.Count; i++)
            {
                if (didSpin)
                    pos.Add(i);

                if (Symbols[i] == line[i].Symbol || (!SkipWild && line[i].Symbol.IsWild()))
                {
                    // A disabled cell continues the run without counting toward it.
                    if (!disabledMask[line[i].x][line[i].y])
                        anticipatingSymbols.Add(new Point2(line[i].x, line[i].y));
                }
                else
                    break;

                // With Count 3, matches on reels 0 and 1 put reel 2 into pos, and a match there
                // too ends the list.
                if (anticipatingSymbols.Count == Count - 1)
                {
                    didSpin = true;
                }
                else if (anticipatingSymbols.Count == Count)
                {
                    didSpin = false;
                }
            }

            return anticipatingSymbols.Count >= (Count - 1);
        }
    }
}
