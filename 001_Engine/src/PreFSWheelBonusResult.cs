/*
 * Spin result listing the wheel slices won this spin and those already eliminated by earlier
 * spins.
 */
using System.Collections.Generic;

namespace Engine
{
    public class PreFSWheelBonusResult : SpinResult
    {
        public PreFSWheelBonusResult()
        {
            
        }

        public List<PreFSWheelResult> Selected
        {
            get;
            set;
        }

        public List<PreFSWheelResult> PreviouslyEliminated
        {
            get;
            set;
        }
    }
}
