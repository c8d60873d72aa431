namespace Engine
{
    /// <summary>
    /// A reel flush: a run of at least MinHeight of SymbolName down one reel.
    /// </summary>
    public class FlushVFXConfig
    {
        public string SymbolName { get; set; }
        public int MinHeight { get; set; }
    }
}
