using System.Collections.Generic;

namespace Engine
{
    /// <summary>
    /// A player's mastery of a machine: the tier (Name, and its number as LevelName), the biggest
    /// wins that make its levels (Thresholds), how many of them the player's biggest win has
    /// reached (Level), and the tier after it.
    /// </summary>
    public class MachineMasteryLevel
    {
        public string Name { get; set; }
        public string LevelName { get; set; }
        public int Level { get; set; }
        public List<double> Thresholds { get; set; }
        public MachineMasteryLevel NextLevel { get; set; }
    }
}
