namespace Engine
{
    /// <summary>
    /// The cells one payline reads (Mask) and the cells that are switched off (DisabledMask),
    /// both cleared on creation.
    /// </summary>
    public class Payline
    {
        public Payline(int index, int reelCount, int visibleSymbolsPerReel)
        {
            Index = index;
            Mask = new MachineMask(reelCount, visibleSymbolsPerReel);
            DisabledMask = new MachineMask(reelCount, visibleSymbolsPerReel);
        }

        public int Index { get; set; }
        public MachineMask Mask { get; set; }
        public MachineMask DisabledMask { get; set; }
    }
}
