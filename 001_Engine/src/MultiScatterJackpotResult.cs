namespace Engine
{
    /// <summary>
    /// A won multi-scatter jackpot and how many of its symbols showed.
    /// </summary>
    public class MultiScatterJackpotResult
    {
        public int SymbolCount { get; set; }
    }
}
