/*
 * Charges one unit of the configured bet resource per spin and passes reward generation to the
 * supplied result machine.
 */
namespace Engine
{
    public class PurchaseSweetenerMachine
    {
        private PurchaseSweetenerBaseConfig config;
        private PurchaseSweetenerBaseMachine machine;

        /// <summary>
        /// Initializes a new instance of the <see cref="Engine.PurchaseSweetenerMachine"/> class.
        /// </summary>
        /// <param name="purchaseSweetenerConfig">PurchaseSweetener configuration.</param>
        public PurchaseSweetenerMachine(PurchaseSweetenerBaseConfig purchaseSweetenerConfig, PurchaseSweetenerBaseMachine purchaseSweetenerMachine)
        {
            config = purchaseSweetenerConfig;
            machine = purchaseSweetenerMachine;
        }

        public PurchaseSweetenerBaseConfig Config
        {
            get
            {
                return config;
            }
        }

        public PurchaseSweetenerBaseMachine Machine
        {
            get
            {
                return machine;
            }
        }

        public bool CanSpin(User user)
        {
            Resource betResource = user.GetResource(Config.BetResourceName);
            // At least one whole unit is needed, since Spin deducts exactly one.
            if (betResource.Count < 1)
            {
                return false;
            }
            return true;
        }

        public PurchaseSweetenerReward Spin(User user)
        {
            // Deducts without checking the balance, so CanSpin must be called first. The reward
            // comes from Machine after the charge.
            user.UpdateResource(new Resource { Name = Config.BetResourceName, Count =-1});

            return Machine.GetResult();
        }
    }
}
