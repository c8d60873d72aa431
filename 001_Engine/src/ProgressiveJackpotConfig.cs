/*
 * Settings for one progressive jackpot: minimum bet, per-tier caps, reset timing and win chances,
 * plus whether payouts scale with the bet.
 */
namespace Engine
{
    public class ProgressiveJackpotConfig
    {
		public const double MiniJackpotCapTime = 3600; // One hour
		public const double MajorJackpotCapTime = 24*3600; // One day
		public const double GrandJackpotCapTime = 7*24*3600; // One week

		public ProgressiveJackpotConfig()
        {
        }

        public string Id { get; set; }
        public long MinBet { get; set; }

        public long MiniJackpotCap { get; set; }
        public long MiniResetDelay { get; set; }
        public long MiniResetStandardDeviation { get; set; }

        public long MajorJackpotCap { get; set; }
        public long MajorResetDelay { get; set; }
        public long MajorResetStandardDeviation { get; set; }

        public long GrandJackpotCap { get; set; }
        public long GrandResetDelay { get; set; }
        public long GrandResetStandardDeviation { get; set; }

        /// <summary>
        /// Probabilities compared with a draw in [0,1). ProgressiveJackpotMachine checks Grand,
        /// then Major, then Mini in stacked bands, so their sum is the chance of any jackpot.
        /// </summary>
        public float MiniWinChance { get; set; }
        public float MajorWinChance { get; set; }
        public float GrandWinChance { get; set; }

        public float ResourceFlyoutChance { get; set; }

        public bool EnableScale { get; set; }
    }
}
