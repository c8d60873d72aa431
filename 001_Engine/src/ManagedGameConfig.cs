namespace Engine
{
    /// <summary>
    /// Game-wide switches that the game's settings may change.
    /// </summary>
    public class ManagedGameConfig
    {
        public bool NoExpOnSpin { get; set; }

        /// <summary>
        /// How many daily challenges make the day's set.
        /// </summary>
        public int DailyChallengeRequiredNum { get; set; }
    }
}
