namespace Engine
{
    /// <summary>
    /// Counts the jackpot symbol in a spin's window and pays the jackpot when enough show.
    /// </summary>
    public class MultiScatterJackpotMachine
    {
        private readonly MultiScatterJackpotConfig config;

        public MultiScatterJackpotMachine(MultiScatterJackpotConfig config)
        {
            this.config = config;
        }

        /// <summary>
        /// The count of the jackpot symbol when it reaches the config's Count, else null.
        /// </summary>
        public MultiScatterJackpotResult CalculateIfWinAMultiScatterJackpot(User user, SpinResult result, SlotConfig slotConfig)
        {
            int count = 0;
            foreach (ReelSymbols reel in result.MachineSymbols)
            {
                count += reel.FindAll(s => s != null && s.Name == config.SymbolName).Count;
            }

            return count >= config.Count ? new MultiScatterJackpotResult() { SymbolCount = count } : null;
        }

        public WinningJackpot CalculateJackpotWin(User user, SpinResult result)
        {
            if (result.MultiScatterJackpotResult == null)
            {
                return null;
            }

            return new WinningJackpot()
            {
                Multiplier = 1,
                Payout = new Payout() { RewardType = "Credits", Amount = config.Amount, Count = result.MultiScatterJackpotResult.SymbolCount, Type = "MultiScatterJackpot", FixedPayout = true }
            };
        }
    }
}
