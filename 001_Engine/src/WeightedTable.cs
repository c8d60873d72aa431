using System;
using System.Collections.Generic;

namespace Engine
{
    /// <summary>
    /// Items laid end to end by weight, so a roll from 0 to Sum - 1 selects one: weights 2 and 3
    /// give rolls 0-1 to the first item and 2-4 to the second.
    /// </summary>
    public class WeightedTable<T>
    {
        private readonly Func<T, int> weightOf;
        private readonly List<T> items;

        public WeightedTable(Func<T, int> weightOf, IEnumerable<T> items)
        {
            this.weightOf = weightOf;
            this.items = new List<T>(items);
            foreach (T item in this.items)
            {
                Sum += Math.Max(0, weightOf(item));
            }
        }

        public int Sum { get; private set; }

        public T Select(int roll)
        {
            foreach (T item in items)
            {
                roll -= Math.Max(0, weightOf(item));
                if (roll < 0)
                {
                    return item;
                }
            }
            return default(T);
        }
    }
}
