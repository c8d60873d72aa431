/*
 * Cross-feature state that carries the wheel results already won, so later wheel spins exclude
 * them. Its presence marks a retrigger.
 */
using System.Collections.Generic;

namespace Engine
{
    public class PreFSWheelBonusCFState : CrossFeatureState
    {
        public PreFSWheelBonusCFState()
        {
            EliminatedResults = new List<PreFSWheelResult>();
        }

        public List<PreFSWheelResult> EliminatedResults
        {
            get;
            set;
        }
    }
}
