namespace Engine
{
    /// <summary>
    /// The saved progress of a player's mission.
    /// </summary>
    public class MissionData
    {
        public ChainLayout ChainLayout { get; set; }
    }
}
