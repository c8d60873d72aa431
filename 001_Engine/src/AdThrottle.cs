namespace Engine
{
    /// <summary>
    /// The least time between two ads of one kind.
    /// </summary>
    public class AdThrottle
    {
        public string Name { get; set; }
        public int ThrottleTime { get; set; }
    }
}
