using System.Collections.Generic;

namespace Engine
{
    /// <summary>
    /// The ItemIds of the memory wheel's slices already won.
    /// </summary>
    public class WheelCrossFeatureState : CrossFeatureState
    {
        public WheelCrossFeatureState()
        {
            EliminatedResults = new List<int>();
        }

        public List<int> EliminatedResults { get; set; }
    }
}
