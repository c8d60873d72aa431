using System.Collections.Generic;

namespace Engine
{
    /// <summary>
    /// One row of a paytable: Count of Symbol pays Amount of RewardType.
    /// </summary>
    public class Payout
    {
        public Symbol Symbol { get; set; }
        public int Count { get; set; }
        public double Amount { get; set; }
        public string RewardType { get; set; }
        public string Type { get; set; }
        public bool FixedPayout { get; set; }

        public bool IsCredits
        {
            get { return RewardType == "Credits"; }
        }

        /// <summary>
        /// Whether this pays for the bonus symbol.
        /// </summary>
        public bool IsBonus
        {
            get { return Symbol != null && Symbol.Type == MachineConfig.MACHINE_TYPE_BONUS; }
        }

        public virtual List<Symbol> GetMatchingSymbols()
        {
            return new List<Symbol>() { Symbol };
        }

        /// <summary>
        /// A fixed payout pays Amount as it stands. Credits are otherwise paid per unit of bet and
        /// scaled by the win's multiplier, so 50 on a bet of 10 with a 2x wild pays 1000. Any other
        /// resource pays its Amount.
        /// </summary>
        public Resource GetScaledPayout(double bet, User user, double multiplier, SpinOptions options)
        {
            double count = Amount;
            if (!FixedPayout && IsCredits)
            {
                count = Amount * bet * multiplier;
            }

            return new Resource { Name = RewardType, Count = count };
        }

        public override string ToString()
        {
            return string.Format("{0} {1} x{2} pays {3} {4}", Type, Symbol != null ? Symbol.Name : string.Empty, Count, Amount, RewardType);
        }
    }
}
