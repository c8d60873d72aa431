using System.Collections.Generic;

namespace Engine
{
    /// <summary>
    /// A flag for each cell of the window, indexed [reel][row].
    /// </summary>
    public class MachineMask : List<ReelMask>
    {
        public MachineMask()
        {
        }

        public MachineMask(int reelCount, int visibleSymbolsPerReel)
        {
            for (int i = 0; i < reelCount; ++i)
            {
                Add(new ReelMask(new bool[visibleSymbolsPerReel]));
            }
        }
    }
}
