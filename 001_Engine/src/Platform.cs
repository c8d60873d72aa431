namespace Engine
{
    /// <summary>
    /// The platform the game runs on.
    /// </summary>
    public enum Platform
    {
        IOS,
        Android,
        Amazon,
        Web,
        WebGL
    }
}
