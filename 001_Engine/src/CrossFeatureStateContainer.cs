namespace Engine
{
    /// <summary>
    /// The states that machines share with each other across spins.
    /// </summary>
    public class CrossFeatureStateContainer
    {
    }
}
