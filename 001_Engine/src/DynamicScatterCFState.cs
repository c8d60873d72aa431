namespace Engine
{
    /// <summary>
    /// The value that a scatter symbol currently pays.
    /// </summary>
    public class DynamicScatterCFState : CrossFeatureState
    {
        public string Symbol { get; set; }
        public double ScatterValue { get; set; }
    }
}
