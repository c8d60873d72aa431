using System;

/// <summary>
/// Tournaments run a day on each machine.
/// </summary>
public static class TournamentManager
{
    /// <summary>
    /// The name of today's tournament on the machine last spun.
    /// </summary>
    public static string GenerateTournamentName()
    {
        return UserManager.Instance.LastMachineSpunInSession + "_" + DateTime.Now.ToString("yyyyMMdd");
    }
}
