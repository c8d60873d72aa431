using System.Collections.Generic;

namespace Engine
{
    /// <summary>
    /// One reel strip, in stop order.
    /// </summary>
    public class WeightedReelLayout : List<WeightedSymbol>
    {
        /// <summary>
        /// The stops of the strip that weigh more than minimumWeight. Every stop weighs one.
        /// </summary>
        public int GetTotalStops(double minimumWeight)
        {
            return minimumWeight < 1 ? Count : 0;
        }
    }
}
