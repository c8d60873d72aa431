/*
 * Finds how far a payline's leading run of set symbols reaches, to decide which later reels should
 * play anticipation. IsAnticipated walks positions left to right and stops at the first symbol
 * that is neither in Symbols nor, unless SkipWild is set, a wild. Matching positions that the mask
 * does not disable are collected. Once the collected count reaches Count - 1, the following
 * positions are recorded in pos.
 */
using System.Collections.Generic;

namespace Engine
{
    public class SetLineAnticipation : Anticipation
    {
        #region Public Methods
        public SetLineAnticipation()
        {
        }

        public bool IsAnticipated(PaylineSymbols line, out List<int> pos,
                                        out List<Point2> anticipatingSymbols, MachineMask disabledMask)
        {
            bool AnticipatingSpin = false;
            pos = new List<int>();
            anticipatingSymbols = new List<Point2>();
            for (int j = 0; j < line.Count; j++)
            {

                // The index is recorded before this position is tested, so the reel right after
                // the near-complete run is listed even if it breaks the run. For example, with
                // Count 3 and matches at 0 and 1 only, pos is [2].
                if (AnticipatingSpin)
                    pos.Add(j);
                bool match = false;
                foreach (Symbol candidate in Symbols)
                {
                    if (candidate == line[j].Symbol || ((!SkipWild) && line[j].Symbol.IsWild()))
                    {
                        match = true;
                        break;
                    }
                }
                if (match)
                {
                    // A disabled matching position keeps the run going but adds no point, so it
                    // never counts toward Count.
                    if (!disabledMask[line[j].x][line[j].y])
                        anticipatingSymbols.Add(new Point2(line[j].x, line[j].y));
                }
                else
                {
                    break;
                }
                // Reaching the full Count switches recording off again, so pos covers only the
                // reels landing while one symbol is still missing.
                if (anticipatingSymbols.Count == Count - 1)
                    AnticipatingSpin = true;
                else if (anticipatingSymbols.Count == Count)
                    AnticipatingSpin = false;
            }
            if (anticipatingSymbols.Count > 0)
                return true;

            return false;
        }
        #endregion
    }
}
