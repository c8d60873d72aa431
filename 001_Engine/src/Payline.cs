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

        /// <summary>
        /// The symbols on the cells this payline reads, one per reel: the first masked row of
        /// each reel.
        /// </summary>
        public PaylineSymbols GetMaskedLine(MachineSymbols machineSymbols)
        {
            PaylineSymbols line = new PaylineSymbols() { Payline = this };
            for (int x = 0; x < Mask.Count; ++x)
            {
                int y = Mask[x].IndexOf(true);
                if (y >= 0)
                {
                    line.Add(new SymbolWithPosition() { Symbol = machineSymbols[x][y], x = x, y = y });
                }
            }
            return line;
        }
    }
}
