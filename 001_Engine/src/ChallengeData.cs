/*
 * Holds one challenge's progress, completion, reward and cooldown state, and copies it deeply,
 * either as a single record or as a keyed collection.
 */
using System;
using System.Collections.Generic;

namespace Engine
{
    public class ChallengeData
    {
        public string Key;

        public double Progress;

        public int GoalTier;

        public bool Completed;

        public DateTime CompletedTime;

        public bool Redeemed;

        public bool Failed;

        public string ChallengeName;

        public string Badge;

        public Resource Reward;

        public double CooldownTime;

        public DateTime NextCoolTimeDate;

        public ChallengeData()
        {
        }

        /// <summary>
        /// Fields are copied directly, and DateTime values are copied by value; only Reward is
        /// duplicated through its own DeepCopy, and a null reward stays null.
        /// </summary>
        public ChallengeData DeepCopy()
        {
            return new ChallengeData
            {
                Key = this.Key,
                Progress = this.Progress,
                GoalTier = this.GoalTier,
                Completed = this.Completed,
                CompletedTime = this.CompletedTime,
                Redeemed = this.Redeemed,
                Failed = this.Failed,
                ChallengeName = this.ChallengeName,
                Badge = this.Badge,
                Reward = this.Reward != null ? this.Reward.DeepCopy() : null,
                CooldownTime = this.CooldownTime,
                NextCoolTimeDate = this.NextCoolTimeDate
            };
        }
    }

    public static class ChallengeDataCollectionEx
    {
        /// <summary>
        /// Returns null for a null dictionary; otherwise builds a new dictionary with the same keys
        /// and a deep copy of each value.
        /// </summary>
        public static Dictionary<string, ChallengeData> DeepCopy(this Dictionary<string, ChallengeData> input)
        {
            if (input == null)
                return null;
            
            Dictionary<string, ChallengeData> copy = new Dictionary<string, ChallengeData>();

            foreach (KeyValuePair<string, ChallengeData> pair in input)
            {
                copy.Add(pair.Key, pair.Value.DeepCopy());
            }
            
            return copy;
        }
    }
}
