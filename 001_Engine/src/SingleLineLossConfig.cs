/*
 * Holds the odds for shaping a losing single-line outcome. It decides whether the line matches the
 * payout, whether a wild lands and which shift bucket applies, each chosen from one roll against
 * cumulative chances.
 */
using System;
using System.Collections.Generic;

namespace Engine
{
	public class SingleLineLossConfig
	{
        public enum PatternType
        {
            Default = 0,
            NearHit
        }

        public Payout Payout { get; set; }
        public PatternType OptionalPatternType { get; set; }
		public double LossChance { get; set; }
		public double NoWild { get; set; }
        public List<WildPayout> WildChances { get; set; }
        public Dictionary<HypeType, double> HypeChance { get; set; }
        public double[] ShiftBuckets { get; set; }
        public bool DefinesWildChances { get; set; }

        public bool MatchesLine(PaylineSymbols payline)
        {
            // Only line payouts can match; any other payout type gives false.
            if (Payout is LinePayout && (Payout as LinePayout).LineMatches(payline, false))
                return true;
            return false;
        }

        public WildPayout RollForWild(double roll)
        {
            // Rolls below NoWild mean no wild. Higher rolls walk WildChances cumulatively: with
            // NoWild 0.5 and chances 0.2 and 0.3, a roll of 0.6 picks the first, 0.75 picks the
            // second and 1.0 or more returns null.
            if (roll < NoWild)
                return null; // does not land with wild
            double acum = NoWild; // rolled a wild landing
            for (int i = 0; i < WildChances.Count; ++i)
            {
                if (roll < WildChances[i].Chance + acum)
                    return WildChances[i]; // win type of chance is determined by the wild chance
                
                acum += WildChances[i].Chance;
            }
            return null;
        }

        public ShiftChance GetShift(double roll)
        {
            double acum = 0;
            // Walks enum values in declaration order and indexes ShiftBuckets by each value's
            // integer, so the array must cover every value. Buckets at or below zero are skipped.
            // A roll past the cumulative total gives DontCare.
            foreach (ShiftChance chance in Enum.GetValues(typeof(ShiftChance)))
            {
                int id = (int)chance;
                double curVal = ShiftBuckets[id];
                if (curVal <= 0)
                    continue;

                if (roll < acum + curVal)
                    return chance;

                acum += curVal;
            }
            return ShiftChance.DontCare;
        }
	}
}
