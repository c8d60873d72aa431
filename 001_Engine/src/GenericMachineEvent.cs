/*
 * Keeps a process-wide list of callbacks that can turn a machine, a bet and a random source into a
 * resource winning. RegisterWinningsCallback adds callbacks in order and ignores null.
 * GetResourceWinning asks them in that order and returns the first non-null result, or null if
 * there is none.
 */
using System;
using System.Collections.Generic;

namespace Engine
{
    public class GenericMachineEvent
    {
        /// <summary>
        /// Static and shared by all callers; it stays null until the first callback is registered.
        /// </summary>
        private static List<Func<string, double, Random, GenericMachineEventWinning>> Callbacks;

        ///<summary>
        ///Registers a callback for resource-based events
        ///</summary>
        public static void RegisterWinningsCallback(Func<string, double, Random, GenericMachineEventWinning> callback)
        {
            if (callback != null)
            {
                if (Callbacks == null)
                    Callbacks = new List<Func<string, double, Random, GenericMachineEventWinning>>();
                Callbacks.Add(callback);
            }
        }

        ///<summary>
        ///Gets the winning of the resource machine event, if there is one
        ///</summary>
        public static GenericMachineEventWinning GetResourceWinning(string machine, double bet, Random rand)
        {
            if (Callbacks != null)
            {
                // Registration order decides the result: once one callback answers, the later ones
                // are not called.
                foreach (Func<string, double, Random, GenericMachineEventWinning> callback in Callbacks)
                {
                    GenericMachineEventWinning result = callback(machine, bet, rand);
                    if (result != null)
                        return result;
                }
            }
            return null;
        }

    }
}
