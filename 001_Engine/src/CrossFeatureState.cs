namespace Engine
{
    /// <summary>
    /// Base of the states that machines hand to each other through a CrossFeatureStateContainer.
    /// </summary>
    public class CrossFeatureState
    {
    }
}
