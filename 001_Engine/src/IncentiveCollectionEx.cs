/*
 * Copies Incentive and LinkIncentive lists item by item through each item's own DeepCopy. A null
 * list returns null, and a null item throws.
 */
using System.Collections.Generic;
using System.Linq;

namespace Engine
{
    public static class IncentiveCollectionEx
    {
        public static List<Incentive> DeepCopy(this List<Incentive> input)
        {
            if (input == null)
                return null;

            return input.Select(i => i.DeepCopy()).ToList();
        }

        public static List<LinkIncentive> DeepCopy(this List<LinkIncentive> input)
        {
            if (input == null)
                return null;

            return input.Select(i => i.DeepCopy()).ToList();
        }
    }
}
