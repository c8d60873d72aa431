namespace Engine
{
    /// <summary>
    /// Base of the effects that a user carries from one spin to the next, on the machine named
    /// MachineName.
    /// </summary>
    public class Buff
    {
        public string MachineName { get; set; }
    }
}
