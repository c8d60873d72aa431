using System.Xml.Serialization;

namespace Engine
{
    /// <summary>
    /// Pick bonus whose plays are paid for with a resource named by the config, not by the bet.
    /// </summary>
    public class TimedPickBonusMachine : BonusMachine
    {
        private TimedPickConfig config;

        /// <summary>
        /// Creates a new bonus based on the given config.
        /// </summary>
        /// <param name="pickConfig">
        /// Configuration for this bonus.
        /// </param>
        public TimedPickBonusMachine(TimedPickConfig pickConfig) : base(pickConfig)
        {
            config = pickConfig;
        }

        public TimedPickConfig Config
        {
            get
            {
                return config;
            }
        }

        /// <summary>
        /// The bet is ignored; playing needs at least one unit of the bet resource.
        /// </summary>
        public override bool CanSpin(double bet, User user)
        {
            return user.GetResource(this.Config.BetResource).Count > 0;
        }

        /// <summary>
        /// Takes one unit of the bet resource and produces no Spin result.
        /// </summary>
        override public Spin Spin(double bet, User user, SpinOptions options)
        {
            user.GetResource(this.Config.BetResource).Count--;
            return null;
        }

    }
}
