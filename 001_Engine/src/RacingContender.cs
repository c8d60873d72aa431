namespace Engine
{
    /// <summary>
    /// One runner of a race: how far it has come and, once the race is over, its place (1 first).
    /// </summary>
    public class RacingContender
    {
        public double Distance { get; set; }
        public int Placement { get; set; }
    }
}
