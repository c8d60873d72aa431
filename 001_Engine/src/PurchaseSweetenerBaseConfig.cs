/*
 * Config naming the resource that each purchase-sweetener spin consumes.
 */
namespace Engine
{
    public class PurchaseSweetenerBaseConfig : MachineConfig
    {
        public PurchaseSweetenerBaseConfig()
        {
        }

        public string BetResourceName
        {
            get;set;
        }
    }
}
