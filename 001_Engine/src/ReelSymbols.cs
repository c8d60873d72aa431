using System.Collections.Generic;

namespace Engine
{
    /// <summary>
    /// The visible symbols of one reel, top to bottom.
    /// </summary>
    public class ReelSymbols : List<Symbol>
    {
    }
}
