namespace Engine
{
    /// <summary>
    /// A symbol landing that starts a respin.
    /// </summary>
    public class RespinData
    {
    }
}
