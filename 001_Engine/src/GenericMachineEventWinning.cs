/*
 * Wraps a resource amount as a fixed payout with no symbol and a count of zero, typed by the
 * machine-event kind.
 */
using System;

namespace Engine
{
    public class GenericMachineEventWinning : Winning
    {
        public GenericMachineEventWinning(string resource, double amount, string machineEventType)
        {
            Payout = new Payout() { RewardType = resource, Amount = amount, Count = 0, Symbol = null, Type = machineEventType, FixedPayout = true };
        }
    }

}
