namespace Engine
{
    /// <summary>
    /// Which bundles a build carries: all of them, the local ones or the remote ones.
    /// </summary>
    public enum IncludedBundles
    {
        ALL,
        LOCAL,
        REMOTE
    }
}
