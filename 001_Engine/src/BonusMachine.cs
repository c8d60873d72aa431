using System;
using System.Collections.Generic;
using System.Linq;

namespace Engine
{
    /// <summary>
    /// Base of the bonus games. By default a play needs and spends one unit of the config's bet
    /// resource; a game draws its outcome with the spin's PRNG when there is one, else with random.
    /// </summary>
    public abstract class BonusMachine : ISlotMachine
    {
        protected Random random = new Random();
        private readonly List<ISlotFeature> features = new List<ISlotFeature>();

        protected BonusMachine(BonusBaseConfig config)
        {
            Config = config;
        }

        public BonusBaseConfig Config { get; private set; }

        /// <summary>
        /// A bonus game has no reels, so it has no slot config.
        /// </summary>
        SlotConfig ISlotMachine.Config
        {
            get { return null; }
        }

        public virtual bool CanSpin(double bet, User user)
        {
            return user.GetResource(Config.BetResource).Count > 0;
        }

        public virtual Spin Spin(double bet, User user, SpinOptions options)
        {
            user.GetResource(Config.BetResource).Count--;
            return new Spin();
        }

        public string GetMachineIdentifier()
        {
            return Config.MachineCategory;
        }

        public string GetBetResourceName()
        {
            return Config.BetResource;
        }

        public T GetFeature<T>() where T : ISlotFeature
        {
            return features.OfType<T>().FirstOrDefault();
        }

        public void AddFeature(ISlotFeature feature)
        {
            features.Add(feature);
        }

        protected double NextDouble(LCG prng)
        {
            return prng != null ? prng.NextDouble() : random.NextDouble();
        }
    }
}
