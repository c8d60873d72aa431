using System.Collections.Generic;
using System.Linq;

namespace Engine
{
    /// <summary>
    /// The states that machines share with each other across spins, at most one of each type.
    /// </summary>
    public class CrossFeatureStateContainer
    {
        private readonly List<CrossFeatureState> states = new List<CrossFeatureState>();

        public T GetState<T>() where T : CrossFeatureState
        {
            return states.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Replaces any state of the same type.
        /// </summary>
        public void AddState(CrossFeatureState state)
        {
            states.RemoveAll(s => s.GetType() == state.GetType());
            states.Add(state);
        }
    }
}
