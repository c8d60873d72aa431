/*
 * Plain data for wheel rewards: a reward type with its chance, and per-level payout amounts keyed
 * by reward type.
 */
using System.Collections.Generic;

namespace Engine.Config
{
    public class WheelReward
    {
        public WheelReward() { }

        public WheelRewardType RewardType { get; set; }

        public double Chance { get; set; }
        
        /// <summary>
        /// The getter is private, so other classes can set this value but cannot read it.
        /// </summary>
        public int MaxSpins { private get; set; }
    }
    
    public class WheelRewardPayout
    {
        public WheelRewardPayout() { }

        public int Level { get; set; }

        public double LevelUpSpinReward { get; set; }

        public Dictionary<WheelRewardType, double> RewardMap { get; set; }
    }
}
