namespace Engine
{
    /// <summary>
    /// A machine level reached on a spin.
    /// </summary>
    public class MachineLevelUp
    {
    }
}
