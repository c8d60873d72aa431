/*
 * Shuffles any list in place, with a generator the caller supplies.
 */
using System;
using System.Collections.Generic;

namespace Engine
{
    public static class ListShuffleEx
    {
        /// <summary>
        /// Shuffles the list in place (Fisher-Yates).
        /// </summary>
        public static void Shuffle<T>(this IList<T> list, Random rng)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                // j runs from 0 to i inclusive, so an item may stay put; lists of zero or one item
                // are left unchanged.
                int j = rng.Next(i + 1);
                T swap = list[i];
                list[i] = list[j];
                list[j] = swap;
            }
        }
    }
}
