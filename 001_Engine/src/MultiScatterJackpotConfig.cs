namespace Engine
{
    /// <summary>
    /// A jackpot of Amount credits for Count or more of SymbolName in the window of MachineName.
    /// </summary>
    public class MultiScatterJackpotConfig
    {
        public string MachineName { get; set; }
        public string SymbolName { get; set; }
        public int Count { get; set; }
        public double Amount { get; set; }
    }
}
