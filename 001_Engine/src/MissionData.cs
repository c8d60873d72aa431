using System;

namespace Engine
{
    /// <summary>
    /// The saved progress of a player's mission: spins played from the first spin's time, symbols
    /// collected, chains left, and whether it failed or was completed.
    /// </summary>
    public class MissionData
    {
        public int SpinsCompleted { get; set; }
        public DateTime FirstSpinTime { get; set; }
        public int Collected { get; set; }
        public ChainLayout ChainLayout { get; set; }
        public bool Failed { get; set; }
        public bool Completed { get; set; }
    }
}
