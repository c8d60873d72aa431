/*
 * Adds nothing to BonusMachine, so a play only spends one bet-resource unit.
 */
namespace Engine
{
    public class FindPairBonusMachine : BonusMachine
    {
        public FindPairBonusMachine(FindPairConfig config) : base(config)
        {
        }
    }
}
