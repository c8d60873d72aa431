namespace Engine
{
    /// <summary>
    /// How a bundle's machine is shown.
    /// </summary>
    public enum ViewType
    {
    }
}
