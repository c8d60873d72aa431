/// <summary>
/// What a low-credits trigger looks at: the player's credits.
/// </summary>
public class LowCreditsTriggerParams
{
    public LowCreditsTriggerParams(double credits)
    {
        Credits = credits;
    }

    public double Credits { get; private set; }

    /// <summary>
    /// Whether the credits are under an offer's threshold.
    /// </summary>
    public bool Fires(double threshold)
    {
        return Credits < threshold;
    }
}
