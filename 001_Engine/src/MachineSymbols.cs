using System.Collections.Generic;

namespace Engine
{
    /// <summary>
    /// The visible window of every reel, indexed [reel][row].
    /// </summary>
    public class MachineSymbols : List<ReelSymbols>
    {
    }
}
