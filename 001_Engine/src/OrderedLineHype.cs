namespace Engine
{
    /// <summary>
    /// A hype whose symbols must land in order: symbol i only on reel i.
    /// </summary>
    public class OrderedLineHype : SetLineHype
    {
    }
}
