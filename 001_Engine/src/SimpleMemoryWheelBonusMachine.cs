/*
 * Runs a wheel bonus in which each picked slice is removed from later spins. Spin spends one bet
 * resource and loads the eliminated ids from a cross-feature state kept in the spin options.
 * RollResult then makes a weighted pick among the slices still in play, credits the win and
 * appends the slice id to that state. The bonus ends by granting Config.GrantOnEnd when the last
 * slice is taken or an end slice is hit. m_eliminated holds the ids that AvailablePayouts filters
 * on, and it is only refreshed at the start of Spin.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Engine
{
    public class SimpleMemoryWheelBonusMachine : BonusMachine
    {
        protected HashSet<int> m_eliminated;
        protected bool m_isSim;

        public SimpleMemoryWheelConfig Config { get; private set; }
        public List<SimpleMemoryWheelPayout> AvailablePayouts
        {
            get
            {
                return Config.Payouts.FindAll(p => !m_eliminated.Contains(p.ItemId));
            }
        }

        public List<int> EliminatedFish
        {
            get
            {
                // Returns a copy, so callers cannot change the elimination set through it.
                return new List<int>(m_eliminated);
            }
        }

        public SimpleMemoryWheelBonusMachine(SimpleMemoryWheelConfig config, bool isSim = false) 
            : base(config)
        {
            Config = config;
            m_eliminated = new HashSet<int>();
            m_isSim = isSim;
        }

        public void Init()
        {
            // Spin replaces this set from the cross-feature state anyway.
            m_eliminated = new HashSet<int>();
        }

        //------------------------------------------------------------------------------
        // Determine if a user should be able to spin or not.
        //------------------------------------------------------------------------------
        override public bool CanSpin(double bet, User user)
        {
            // Only the bet resource count is checked; bet size is ignored.
            return user.GetResource(Config.BetResource).Count > 0;
        }

        //------------------------------------------------------------------------------
        // Determines the result of the spin
        //------------------------------------------------------------------------------
        override public Spin Spin(double bet, User user, SpinOptions options)
        {
            // decrement the retrigger amount
            user.GetResource(Config.BetResource).Count--;

            // The state is created on first use and stored in the container, so eliminations carry
            // over to later spins through the options.
            WheelCrossFeatureState state = options.CFStateContainer.GetState<WheelCrossFeatureState>();
            if (state == null)
            {
                state = new WheelCrossFeatureState();
                options.CFStateContainer.AddState(state);
            }

            m_eliminated = new HashSet<int>(state.EliminatedResults);

            // The state's own list is passed in and RollResult appends the picked id to it.
            List<Winning> Wins = RollResult(bet, user, state.EliminatedResults, options);
            Spin spin = new Spin()
            {
                Result = new SpinResult()
                {
                    Winnings = Wins
                }
            };
            return spin;
        }

        //------------------------------------------------------------------------------
        // Gets all payout amounts as a list
        //------------------------------------------------------------------------------
        public List<double> GetPayouts(double betSize)
        {
            List<double> result = new List<double>();

            // Includes eliminated slices and prices jackpot slices by multiplier only.
            foreach (SimpleMemoryWheelPayout payout in Config.Payouts)
            {
                result.Add(payout.BetMultiplier * betSize);
            }

            return result;
        }

        //------------------------------------------------------------------------------
        // Rolls the result (weights result as approprpiate).
        // Credits the user account.
        //------------------------------------------------------------------------------
        public List<Winning> RollResult(double betSize, User user, List<int> eliminatedResults, SpinOptions spinOptions)
        {
            List<Winning> Result = new List<Winning>();
            ProgressiveJackpotConfig progressiveConfig = GameConfig.Instance.GetProgressiveConfigForMachine(Config.Name);

            SimpleMemoryWheelPayout payout = null;
            // With a single slice left, no random number is drawn.
            if (AvailablePayouts.Count > 1)
            {
                double weightSum = 0;
                foreach (SimpleMemoryWheelPayout p in AvailablePayouts)
                {
                    weightSum += p.Weight;
                }

                LCG rng = spinOptions.PRNG;
                // Scales a uniform draw to the total remaining weight, then subtracts weights
                // until the draw falls inside a slice. Example: weights 2, 3, 5 and a draw of 4.0
                // skip the first slice (4 - 2 = 2), then pick the second because 2 < 3.
                double rand = NextDouble(rng) * weightSum;

                foreach (SimpleMemoryWheelPayout p in AvailablePayouts)
                {
                    // The 1e-6 tolerance lets a draw sitting on a slice boundary land in that
                    // slice.
                    if (rand < p.Weight || rand - p.Weight <= 1e-6f)
                    {
                        payout = p;
                        break;
                    }
                    else
                        rand -= p.Weight;
                }
                if (payout == null) // This should never happen
                    payout = AvailablePayouts[AvailablePayouts.Count - 1];
            }
            else
            {
                // there is only one payout left. Just pick that one.
                payout = AvailablePayouts[0];
            }

            double total = 0;

            // Jackpot slices pay the jackpot only at or above the progressive minimum bet; below
            // it, they fall through to the multiplier payout. In simulation the cap is used
            // instead of the user's live jackpot.
            if (payout.JackpotType == "GrandJackpot" && betSize >= progressiveConfig.MinBet)
            {
                total = m_isSim ? progressiveConfig.GrandJackpotCap : user.GetJackpot(Config.Name, "GrandJackpot", 0);
                Result.Add(new Winning() { Payout = new Payout() {
                    RewardType = "GrandJackpot",
                    Amount = 1
                }});
            }
            else if (payout.JackpotType == "MajorJackpot" && betSize >= progressiveConfig.MinBet)
            {
                total = m_isSim ? progressiveConfig.MajorJackpotCap : user.GetJackpot(Config.Name, "MajorJackpot", 0);
                Result.Add(new Winning()
                {
                    Payout = new Payout()
                    {
                        RewardType = "MajorJackpot",
                        Amount = 1
                    }
                });
            }
            else if (payout.JackpotType == "MiniJackpot" && betSize >= progressiveConfig.MinBet)
            {
                total = m_isSim ? progressiveConfig.MiniJackpotCap : user.GetJackpot(Config.Name, "MiniJackpot", 0);
                Result.Add(new Winning()
                {
                    Payout = new Payout()
                    {
                        RewardType = "MiniJackpot",
                        Amount = 1
                    }
                });
            }
            else
            {
                total = payout.BetMultiplier * betSize;
            }

            bool wasEnd = payout.IsEnd;
            // Winnings are ordered as an optional jackpot marker, the bonus total, the removed
            // slice id and then, if the bonus ended, the end grant.
            Result.Add(new BonusWinning(total));
            user.UpdateResource(new Resource() { Name = "Credits", Count = total });
            Result.Add(new Winning()
            {
                Payout = new Payout()
                {
                    RewardType = "IndexRemoved",
                    Amount = payout.ItemId
                }
            });

            // m_eliminated is not updated here, so AvailablePayouts below still includes this
            // pick. A count of 1 therefore means the slice just taken was the last one.
            eliminatedResults.Add(payout.ItemId);

            if (AvailablePayouts.Count == 1 || wasEnd)
            {
                string grantOnEnd = Config.GrantOnEnd;
                int count = Config.Count;
                // A positive Count is granted as is. Otherwise the removal is limited to what the
                // user holds: with Count -5 and a balance of 3, the result is -3, which leaves 0.
                Resource r = new Resource() { Name = grantOnEnd, Count = count > 0 ? count : Math.Max(-user.GetResource(grantOnEnd).Count, count) };

                Result.Add(new Winning()
                {
                    Payout = new Payout()
                    {
                        RewardType = r.Name,
                        Amount = r.Count
                    }
                });
                user.UpdateResource(r);
            }

            return Result;
        }
    }
}
