namespace Engine
{
    /// <summary>
    /// An experiment setting: its value, and for a "Split" the salt that assigns players.
    /// </summary>
    public class Experiment
    {
        public string Name { get; set; }
        public string Type { get; set; }
        public int Value { get; set; }
        public string Salt { get; set; }
    }
}
