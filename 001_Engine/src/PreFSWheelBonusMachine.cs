/*
 * Spins a pre-free-spins wheel whose slices are removed once won. Spin converts the whole bet
 * resource into a number of rolls and looks up or creates the wheel's cross-feature state. Finding
 * an existing state marks a retrigger and switches to retrigger weights. RollForResults and
 * SingleRoll then draw slices by weight from those not yet eliminated. The summed bet multipliers
 * of the slices won are added to the Bonus dynamic scatter state. The result reports both the new
 * slices and those eliminated before this spin.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Engine
{
    public class PreFSWheelBonusMachine : BonusMachine
    {
        private PreFSWheelConfig config;
        /// <summary>
        /// Set from options.PRNG at the start of Spin and read by SingleRoll, so rolls are drawn
        /// only after Spin has stored it.
        /// </summary>
        private LCG PRNG;

        public PreFSWheelBonusMachine(PreFSWheelConfig pickConfig) : base(pickConfig)
        {
            config = pickConfig;
        }

        public PreFSWheelConfig Config
        {
            get
            {
                return config;
            }
        }

        private List<PreFSWheelResult> GetResults(User user, double betAmount, int numRolls, bool retrigger, List<PreFSWheelResult> eliminatedResults)
        {
            return RollForResults(numRolls, retrigger, eliminatedResults);
        }

        private List<PreFSWheelResult> RollForResults(int numRolls, bool retrigger, List<PreFSWheelResult> eliminatedResults)
        {
            List<PreFSWheelResult> results = new List<PreFSWheelResult>();

            // Caps the rolls at the slices still available, e.g. 10 slices with 7 eliminated turn
            // a request for 5 rolls into 3.
            numRolls = Math.Min(numRolls, config.Results.Count - eliminatedResults.Count);
            
            for (int i = 0; i < numRolls; i++)
            {
                // No roll can land once every result left weighs zero.
                PreFSWheelResult result = SingleRoll(retrigger, eliminatedResults);
                if (result == null)
                    break;
                results.Add(result);
            }
            
            return results;
        }

        private PreFSWheelResult SingleRoll(bool retrigger, List<PreFSWheelResult> eliminatedResults)
        {
            // PreFSWheelResult does not override Equals, so Contains matches the same instances
            // held by config.Results.
            List<PreFSWheelResult> availableResults = config.Results.FindAll(r => !eliminatedResults.Contains(r));

            double totalWeight = 0;
            
            foreach (PreFSWheelResult result in availableResults)
            {
                totalWeight += retrigger ? result.WeightForRetriggers : result.Weight;
            }

            double randomWeight = totalWeight*NextDouble(PRNG);

            // Subtracts each weight until the draw goes negative. Example: weights 2 and 5 (total
            // 7) with a draw of 3: 3-2 leaves 1, then 1-5 gives -4, so the second slice wins.
            foreach (PreFSWheelResult result in availableResults)
            {
                randomWeight -= retrigger ? result.WeightForRetriggers : result.Weight;

                if (randomWeight < 0)
                {
                    // Eliminating the winner here excludes it from every later roll that shares
                    // this list. That includes rolls on later spins, since Spin passes the list
                    // saved in the cross-feature state.
                    eliminatedResults.Add(result);
                    return result;
                }
            }

            return null;
        }

        public List<PreFSWheelResult> GetPossibilities()
        {
            // Returns the configuration's own list rather than a copy.
            return config.Results;
        }

        public override bool CanSpin(double bet, User user)
        {
            return user.GetResource(Config.BetResource).Count > 0;
        }

        public override Spin Spin(double bet, User user, SpinOptions options)
        {
            PRNG = options.PRNG;
            
            // Every unit of bet resource buys one roll. Convert.ToInt32 rounds a fractional count
            // to the nearest integer, and the resource is then emptied.
            int numRolls = Convert.ToInt32(user.GetResource(Config.BetResource).Count);
            user.GetResource(Config.BetResource).Count = 0;

            bool retrigger = true;

            PreFSWheelBonusCFState preWheelState = options.CFStateContainer.GetState<PreFSWheelBonusCFState>();

            if (preWheelState == null)
            {
                retrigger = false;
                preWheelState = new PreFSWheelBonusCFState();
                options.CFStateContainer.AddState(preWheelState);
            }
            else
            {
                retrigger = true;
            }

            // Copy taken before rolling, because RollForResults appends new winners to
            // preWheelState.EliminatedResults.
            List<PreFSWheelResult> previouslyEliminated = preWheelState.EliminatedResults.FindAll(e => true);
            
            List<PreFSWheelResult> results = RollForResults(numRolls, retrigger, preWheelState.EliminatedResults);
            double totalWin = 0.0;
            foreach (PreFSWheelResult result in results)
            {
                totalWin += result.BetMultiplier;
            }

            // The total multiplier accumulates on the Bonus scatter state, which is created with
            // value 0 when absent, so retriggers add up.
            DynamicScatterCFState state = options.CFStateContainer.GetState<DynamicScatterCFState>();
            if (state == null)
            {
                state = new DynamicScatterCFState()
                                {
                                    ScatterValue = 0.0,
                                    Symbol = "Bonus"
                                };
                options.CFStateContainer.AddState(state);
            }

            state.ScatterValue += totalWin;

            return new Spin()
            {
                Result = new PreFSWheelBonusResult()
                             {
                                Selected = results,
                                PreviouslyEliminated = previouslyEliminated
                             }
            };
        }
    }
}
