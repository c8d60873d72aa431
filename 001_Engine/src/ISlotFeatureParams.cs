namespace Engine
{
    /// <summary>
    /// The settings that a machine is handed to start one of its features.
    /// </summary>
    public interface ISlotFeatureParams
    {
    }
}
