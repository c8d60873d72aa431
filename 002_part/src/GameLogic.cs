/// <summary>
/// Game-wide rules.
/// </summary>
public static class GameLogic
{
    /// <summary>
    /// Depends on ConfigManager.Data having been read, since reading it fills GameConfig's jackpot
    /// configs.
    /// </summary>
    public static bool IsMachineProgressive(string machineName)
    {
        return Engine.GameConfig.Instance.HasProgressiveConfigForMachine(machineName);
    }
}
