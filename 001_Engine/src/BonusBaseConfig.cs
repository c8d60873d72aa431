namespace Engine
{
    /// <summary>
    /// Base of the bonus games' configs. The Machine tab fills the settings, TotalPicks among them.
    /// </summary>
    public class BonusBaseConfig : MachineConfig
    {
        public int TotalPicks { get; set; }
    }
}
