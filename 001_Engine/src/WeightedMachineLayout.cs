using System.Collections.Generic;

namespace Engine
{
    /// <summary>
    /// Every reel strip of a machine, one per reel.
    /// </summary>
    public class WeightedMachineLayout : List<WeightedReelLayout>
    {
    }
}
