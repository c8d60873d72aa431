/*
 * Copies every HypeType value, in Enum.GetValues order, into a new list that the caller can change
 * without affecting other callers.
 */
using Definitions;
using System;
using System.Collections.Generic;

namespace Engine
{
    public static class HypeTypeHelper
    {
        public static IEnumerable<HypeType> AllTypes()
        {
            List<HypeType> types = new List<HypeType>();
            foreach (HypeType type in Enum.GetValues(typeof(HypeType)))
            {
                types.Add(type);
            }
            return types;
        }
    }
}
