/// <summary>
/// Where this build of the game looks for things. REMOTE_GAME_BASE is the remote content's base:
/// a folder or a localhost address of this machine, as the start sets it.
/// </summary>
public static class PlatformConstants
{
    public static string REMOTE_GAME_BASE = "data/remote";
    public const string GAME_VERSION = "1.0";

    /// <summary>
    /// An app config: the JSON file named after its type in the data folder.
    /// </summary>
    public static T GetConfig<T>()
    {
        string path = System.IO.Path.Combine(ConfigManager.Instance.DataFolder, typeof(T).Name + ".json");
        return System.Text.Json.JsonSerializer.Deserialize<T>(System.IO.File.ReadAllText(path));
    }
}
