/// <summary>
/// Grants rocket cards for spins: one card for each RocketCardBet credits bet, as the player's
/// RocketCards resource.
/// </summary>
public class RocketCardManager
{
    private static RocketCardManager instance;

    public static RocketCardManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new RocketCardManager();
            }
            return instance;
        }
    }

    public void GrantSpinRocketCards(int bet)
    {
        int perCard = ConfigManager.Instance.Data.RocketCardBet;
        if (perCard > 0 && bet >= perCard)
        {
            UserManager.Instance.User.UpdateResource(new Engine.Resource() { Name = "RocketCards", Count = bet / perCard });
        }
    }
}
