using System.Collections.Generic;

namespace Engine
{
    /// <summary>
    /// One reel strip, in stop order.
    /// </summary>
    public class WeightedReelLayout : List<WeightedSymbol>
    {
    }
}
