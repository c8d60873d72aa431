namespace Engine
{
    /// <summary>
    /// A flush effect that a spin asks the view to play.
    /// </summary>
    public class FlushVFXResult
    {
    }
}
