namespace Engine.Config
{
    /// <summary>
    /// What a scripted first-time result of the lobby wheel sets: the prize, or the bonus game's
    /// machine.
    /// </summary>
    public enum WheelFTUEType
    {
        Prize,
        BonusGame
    }
}
