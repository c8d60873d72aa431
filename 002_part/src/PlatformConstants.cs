/// <summary>
/// Where this build of the game looks for things. REMOTE_GAME_BASE is the remote content's base:
/// a folder or a localhost address of this machine, as the start sets it.
/// </summary>
public static class PlatformConstants
{
    public static string REMOTE_GAME_BASE = "remote";
    public const string GAME_VERSION = "1.0";
}
