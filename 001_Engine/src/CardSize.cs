namespace Definitions
{
    /// <summary>
    /// The size of a machine card in the lobby.
    /// </summary>
    public enum CardSize
    {
    }
}
