namespace Engine.Config
{
    /// <summary>
    /// What a slice of the lobby prize wheel gives.
    /// </summary>
    public enum WheelRewardType
    {
        SmallCredit,
        MediumCredit,
        LargeCredit,
        MassiveCredit,
        PlayerXP,
        FreeSpin,
        BonusGame
    }
}
