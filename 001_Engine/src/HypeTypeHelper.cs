using Definitions;
using System;
using System.Collections.Generic;

namespace Engine
{
    public static class HypeTypeHelper
    {
        /// <summary>
        /// Returns every value of the HypeType enum as a new list.
        /// </summary>
        public static IEnumerable<HypeType> AllTypes()
        {
            List<HypeType> _toReturn = new List<HypeType>();
            foreach (HypeType type in Enum.GetValues(typeof(HypeType)))
            {
                _toReturn.Add(type);
            }
            return _toReturn;
        }
    }
}
