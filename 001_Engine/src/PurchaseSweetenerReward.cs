/*
 * Empty reward type returned by purchase-sweetener result machines.
 */
namespace Engine
{
    public class PurchaseSweetenerReward
    {
        public PurchaseSweetenerReward()
        {
        }
    }
}
