/*
 * Rebuilds a two-level dictionary of User.JackpotData, replacing each inner value with its
 * DeepCopy so that neither dictionary is shared with the input. A null input returns null. The new
 * dictionaries use the default key comparer whatever the input used.
 */
using System.Collections.Generic;

namespace Engine
{
    public static class JackpotDataCollectionEx
    {
        public static Dictionary<string, Dictionary<string, User.JackpotData>> DeepCopy(this Dictionary<string, Dictionary<string, User.JackpotData>> input)
        {
            if (input == null)
                return null;

            Dictionary<string, Dictionary<string, User.JackpotData>> result = new Dictionary<string, Dictionary<string, User.JackpotData>>();

            foreach (var jackpotGroup in input)
            {
                Dictionary<string, User.JackpotData> groupCopy = new Dictionary<string, User.JackpotData>();
                foreach (var jackpotData in jackpotGroup.Value)
                {
                    groupCopy.Add(jackpotData.Key, jackpotData.Value.DeepCopy());
                }

                result.Add(jackpotGroup.Key, groupCopy);
            }

            return result;
        }
    }
}
