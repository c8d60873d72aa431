/// <summary>
/// Seeds for players who have paid. Only a purchase makes a player a payer, and no purchase goes
/// through here, so a player gets these seeds only once a purchase is recorded on their stats.
/// </summary>
public static class RemoteSeedConfig
{
    /// <summary>
    /// The seeds given to payers, and how many spins each seed plays.
    /// </summary>
    public static MachineSeedVariant PayerSeeds = new MachineSeedVariant();
    public static int SpinsPerSeed = 100;

    private static int s_seedUses;

    public static MachineSeedVariant GetSeedVariant(UserManager userManager, bool payersOnly)
    {
        return !payersOnly || userManager.User.Stats.PayerStatus ? PayerSeeds : null;
    }

    /// <summary>
    /// Counts a spin on the current seed; false once the seed has played its spins.
    /// </summary>
    public static bool IncrementSeedUse()
    {
        s_seedUses++;
        if (s_seedUses > SpinsPerSeed)
        {
            s_seedUses = 0;
            return false;
        }
        return true;
    }
}
