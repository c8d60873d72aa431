namespace Engine
{
    /// <summary>
    /// Starts the breaking-chains feature with Layout, or else with the config's chain layout at
    /// LayoutIndex.
    /// </summary>
    public class BreakingChainsSlotFeatureParams : ISlotFeatureParams
    {
        public bool IsEnabled { get; set; }
        public int LayoutIndex { get; set; }
        public ChainLayout Layout { get; set; }
    }
}
