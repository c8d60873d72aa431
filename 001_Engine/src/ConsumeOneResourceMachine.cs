/*
 * Runs a bonus machine in which each spin spends one unit of the configured bet resource, not the
 * bet amount, and returns an empty Spin result.
 */
namespace Engine
{
    public class ConsumeOneResourceMachine : BonusMachine
    {
        private ConsumeOneConfig config;

        public ConsumeOneResourceMachine(ConsumeOneConfig pickConfig) : base(pickConfig)
        {
            this.config = pickConfig;
        }

        /// <summary>
        /// Hides the base Config property so that callers get the ConsumeOneConfig passed to the
        /// constructor.
        /// </summary>
        public new ConsumeOneConfig Config
        {
            get
            {
                return this.config;
            }
        }

        /// <summary>
        /// Spinning is allowed while the user holds at least one unit of the bet resource; the bet
        /// value plays no part in the check.
        /// </summary>
        public override bool CanSpin(double bet, User user)
        {
            return user.GetResource(this.Config.BetResource).Count > 0;
        }

        /// <summary>
        /// Spends exactly one unit whatever the bet; the balance check lives only in CanSpin.
        /// </summary>
        public override Spin Spin(double bet, User user, SpinOptions options)
        {
            user.GetResource(this.Config.BetResource).Count--;

			return new Spin();
        }
    }
}
