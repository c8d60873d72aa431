/*
 * Draws one weighted slice per spin, credits its pay at once, and returns a spin whose only
 * winning is that total.
 */
namespace Engine
{
    /// <summary>
    /// Each spin uses one of the user's wheel spins and pays the slice's bet multiplier times the
    /// bet times the wheel multiplier that the pick-match-three bonus won.
    /// </summary>
    public class MegaWheelBonusMachine : BonusMachine
    {
        public MegaWheelBonusMachine(MegaWheelConfig config) : base(config)
        {
            // Config hides the base property with the wheel's type, and both hold the same config.
            Config = config;
        }

        public new MegaWheelConfig Config { get; private set; }

        public override Spin Spin(double bet, User user, SpinOptions options)
        {
            user.GetResource(Config.BetResource).Count--;

            double weightSum = 0;
            foreach (MegaWheelPayout slice in Config.Payouts)
            {
                weightSum += slice.Weight;
            }

            // roll falls in [0, weightSum). Subtracting each weight in turn finds its slice: with
            // weights 3 and 1, a roll of 3.5 skips the first and lands on the second.
            double roll = NextDouble(options.PRNG) * weightSum;
            MegaWheelPayout payout = Config.Payouts[Config.Payouts.Count - 1];
            foreach (MegaWheelPayout slice in Config.Payouts)
            {
                if (roll < slice.Weight)
                {
                    payout = slice;
                    break;
                }
                roll -= slice.Weight;
            }

            double multiplier = user.GetResource(MegaWheelConfig.WHEEL_MULTIPLIER_RESOURCE_NAME).Count;
            // A multiplier of 0 or less counts as 1. BetMultiplier 5, bet 2 and multiplier 3 pay
            // 30.
            double total = payout.BetMultiplier * bet * (multiplier > 0 ? multiplier : 1);
            user.UpdateResource(new Resource() { Name = "Credits", Count = total });

            Spin spin = new Spin() { User = user, BetAmount = bet };
            spin.Result.Winnings.Add(new BonusWinning(total));
            return spin;
        }
    }
}
