/*
 * Reward source whose virtual GetResult a derived machine can override; this one returns null.
 */
namespace Engine
{
    public class PurchaseSweetenerBaseMachine
    {
        public PurchaseSweetenerBaseMachine()
        {
            //Do Nothing
        }

        public virtual PurchaseSweetenerReward GetResult()
        {
            return null;
        }
    }
}
