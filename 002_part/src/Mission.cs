using System;
using System.Text.Json.Serialization;
using Engine;

namespace Assets.SlotMachineLogic
{
    /// <summary>
    /// A goal the player plays a machine for, within SpinLimit spins (0 for no limit) or TimeLimit
    /// from the first spin (zero for no limit), for Reward. Missions.json in the data folder lists
    /// them by Kind.
    /// </summary>
    [JsonPolymorphic(TypeDiscriminatorPropertyName = "Kind")]
    [JsonDerivedType(typeof(CollectSymbolsMission), "CollectSymbols")]
    [JsonDerivedType(typeof(FreeMaxBetMission), "FreeMaxBet")]
    [JsonDerivedType(typeof(BreakChainsMission), "BreakChains")]
    public class Mission
    {
        public string Name { get; set; }
        public int SpinLimit { get; set; }
        public TimeSpan TimeLimit { get; set; }
        public Resource Reward { get; set; }

        /// <summary>
        /// Whether the mission's goal is met.
        /// </summary>
        public virtual bool IsGoalMet(MissionData data)
        {
            return false;
        }

        /// <summary>
        /// Moves the mission on by a spin.
        /// </summary>
        public virtual void RecordSpin(MissionData data, Spin spin)
        {
        }
    }
}
