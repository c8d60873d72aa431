/*
 * Decides whether a payline is close to completing an anticipated run of the first anticipation
 * symbol.
 */
using Definitions;
using System.Collections.Generic;

namespace Engine
{
    public class LineAnticipation : Anticipation
    {
        /// <summary>
        /// Walks the line from reel 0 and stops at the first symbol that is neither the
        /// anticipation symbol nor a wild allowed by SkipWild. A wild reached while the symbol's
        /// Type is "Bonus" returns false at once. Positions masked off in disabledMask continue the
        /// run but are not counted. After Count-1 counted symbols, the following positions go into
        /// pos until Count is reached. Example: with Count 3, A A B gives pos [2] and returns true.
        /// </summary>
        public bool IsAnticipated(PaylineSymbols line, out List<int> pos, out List<Point2> anticipatingSymbols, MachineMask disabledMask)
        {
            Symbol anticipationSymbol = Symbols[0];
            bool didSpin = false;
            pos = new List<int>();
            anticipatingSymbols = new List<Point2>();

            for (int i = 0; i < line.Count; i++)
            {
                if (didSpin)
                    pos.Add(i);

                if (line[i].Symbol.IsWild() && anticipationSymbol.Type == "Bonus")
                    return false;

                if (anticipationSymbol == line[i].Symbol || (!SkipWild && line[i].Symbol.IsWild())) //add all anticipated symbols or those that are wild
                {
                    if (!disabledMask[line[i].x][line[i].y])
                        anticipatingSymbols.Add(new Point2(line[i].x, line[i].y));
                }
                else
                    break;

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
