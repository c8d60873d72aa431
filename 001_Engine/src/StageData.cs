/*
 * StageData holds one stage's ID and completion state, and the extension copies a dictionary of
 * them entry by entry so the copy shares no StageData objects with the source.
 */
using System;
using System.Collections.Generic;

namespace Engine
{
    public class StageData
    {
        public int ID;
        public bool Completed;
        public DateTime CompletedTime;

        public StageData()
        {
        }

        public StageData DeepCopy()
        {
            return new StageData { ID = ID, Completed = Completed, CompletedTime = CompletedTime };
        }
    }

    public static class StageDataCollectionEx
    {
        public static Dictionary<int, StageData> DeepCopy(this Dictionary<int, StageData> input)
        {
            // A null dictionary copies to null; every value must be non-null, since each one is
            // deep-copied.
            if (input == null)
            {
                return null;
            }

            Dictionary<int, StageData> copy = new Dictionary<int, StageData>();

            foreach (KeyValuePair<int, StageData> kvp in input)
            {
                copy.Add(kvp.Key, kvp.Value.DeepCopy());
            }

            return copy;
        }
    }
}
