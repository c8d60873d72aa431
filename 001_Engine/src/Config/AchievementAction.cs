namespace Engine.Config
{
    /// <summary>
    /// What a player does to move an achievement on.
    /// </summary>
    public enum AchievementAction
    {
        Spin
    }
}
