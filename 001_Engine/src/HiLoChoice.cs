namespace Engine
{
    /// <summary>
    /// The player's guess for the next card.
    /// </summary>
    public enum HiLoChoice
    {
        Hi,
        Low
    }
}
