/// <summary>
/// What extending a mission costs the player: the cost goes up with each extension bought.
/// </summary>
public static class MissionUtil
{
    private const string EXTENSIONS = "MissionExtensions";

    public static int CurrentEnergyCost
    {
        get
        {
            MissionAppConfig config = PlatformConstants.GetConfig<MissionAppConfig>();
            return config.EnergyCost + config.EnergyCostStep * (int)UserManager.Instance.User.GetResource(EXTENSIONS).Count;
        }
    }

    public static void IncrementCurrentEnergyCost()
    {
        UserManager.Instance.User.UpdateResource(new Engine.Resource() { Name = EXTENSIONS, Count = 1 });
    }
}
