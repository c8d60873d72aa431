/*
 * Holds hit, wild, replay and hype odds for a single-line payout, plus shift buckets sampled by
 * GetShift from one roll against cumulative weights.
 */
using System;
using System.Collections.Generic;

namespace Engine
{
	public class SingleLinePayoutConfig
	{
        public SingleLinePayoutConfig()
        {
            // There is one bucket per ShiftChance value, all starting at -1 so that GetShift skips
            // any bucket the config never set. If none are set, it returns DontCare.
            int buckets = Enum.GetValues(typeof(ShiftChance)).Length;
            ShiftBuckets = new double[buckets];
            for (int i = 0; i < buckets; ++i)
            {
                ShiftBuckets[i] = -1;
            }
        }

        public Payout Payout { get; set; }
        public int Priority { get; set; }
		public double OverallHit { get; set; }
		public double StandardHit { get; set; }
        public List<WildPayout> WildChances { get; set; }
        public List<ReplayPayout> ReplayChances { get; set; }
        public Dictionary<HypeType, double> HypeChance { get; set; }

        public double[] ShiftBuckets { get; set; }
        public ShiftChance GetShift(double roll)
        {
            double acum = 0;
            // Example: buckets [-1, 0.3, 0.2] with roll 0.4 skip the first, fail 0.4 < 0.3 and
            // then pick the third value because 0.4 < 0.5.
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
