using System.Collections.Generic;

namespace Engine
{
    /// <summary>
    /// A mystery symbol and the symbols it may turn into.
    /// </summary>
    public class MysterySymbolConfig
    {
        public string SymbolName { get; set; }
        public List<string> Substitutes { get; set; }
    }
}
