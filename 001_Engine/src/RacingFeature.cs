using System;
using System.Collections.Generic;
using System.Linq;

namespace Engine
{
    /// <summary>
    /// A race beside the spins. The player's runner (ChosenContender, the first) moves by each
    /// spin's credit win in bets, up to MaxStep; the others move a random step up to MaxStep. The
    /// race ends as one reaches Goal; the runners are then placed by distance and the race starts
    /// again on the next spin.
    /// </summary>
    public class RacingFeature : ISlotFeature
    {
        private readonly RacingConfig config;
        private readonly Random rand = new Random();

        public RacingFeature(RacingConfig config)
        {
            this.config = config;
            Contenders = Enumerable.Range(0, config.Contenders).Select(i => new RacingContender()).ToList();
        }

        public List<RacingContender> Contenders { get; private set; }

        public RacingContender ChosenContender
        {
            get { return Contenders[0]; }
        }

        public bool GoalReached { get; private set; }

        public double Goal
        {
            get { return config.Goal; }
        }

        public void PreSpinUpdate(MachineSymbols machineSymbols, User user)
        {
            if (GoalReached)
            {
                GoalReached = false;
                Contenders.ForEach(c => { c.Distance = 0; c.Placement = 0; });
            }
        }

        public void PostSpinUpdate(SpinResult result, User user)
        {
        }

        /// <summary>
        /// Moves the runners once the spin has paid; a finished race pays the player's place.
        /// </summary>
        public void PostResourceGrantedUpdate(SpinResult spin, User user)
        {
            double bet = -spin.SpinCost.Count;
            double won = spin.Winnings.Where(w => w.Payout.IsCredits).Sum(w => w.Payout.GetScaledPayout(bet, user, w.Multiplier, null).Count);
            ChosenContender.Distance += Math.Min(config.MaxStep, bet > 0 ? won / bet : 0);
            foreach (RacingContender contender in Contenders.Skip(1))
            {
                contender.Distance += rand.NextDouble() * config.MaxStep;
            }

            if (Contenders.Any(c => c.Distance >= config.Goal))
            {
                GoalReached = true;
                List<RacingContender> order = Contenders.OrderByDescending(c => c.Distance).ToList();
                for (int place = 0; place < order.Count; place++)
                {
                    order[place].Placement = place + 1;
                }
            }
        }

        /// <summary>
        /// The credits the player's place wins.
        /// </summary>
        public double GetPrize()
        {
            int index = ChosenContender.Placement - 1;
            return config.Prizes != null && index >= 0 && index < config.Prizes.Count ? config.Prizes[index] : 0;
        }
    }
}
