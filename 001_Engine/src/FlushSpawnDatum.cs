namespace Engine
{
    /// <summary>
    /// Where a flush effect shows: the reel X, from row Y down Height rows.
    /// </summary>
    public class FlushSpawnDatum
    {
        public int X { get; set; }
        public int Y { get; set; }
        public int Height { get; set; }
    }
}
