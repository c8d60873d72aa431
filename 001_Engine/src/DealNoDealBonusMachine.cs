/*
 * Adds nothing to BonusMachine, so a play only spends one bet-resource unit.
 */
namespace Engine
{
    public class DealNoDealBonusMachine : BonusMachine
    {
        public DealNoDealBonusMachine(DealNoDealConfig config) : base(config)
        {
        }
    }
}
