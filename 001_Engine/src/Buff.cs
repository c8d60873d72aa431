namespace Engine
{
    /// <summary>
    /// Base of the effects that a user carries from one spin to the next.
    /// </summary>
    public class Buff
    {
    }
}
