namespace Engine
{
    /// <summary>
    /// Base of the instructions a spin hands to the view on top of its symbols.
    /// </summary>
    public class DisplayMechanic
    {
    }
}
