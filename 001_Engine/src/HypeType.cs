namespace Engine
{
    /// <summary>
    /// The kinds of hype a spin can tease with. Each name is also an optional chance column on the
    /// Payouts and Loss tabs.
    /// </summary>
    public enum HypeType
    {
        Slow,
        Fast,
        Burst,
        MultiBurst
    }
}
