/*
 * Runs a hi-lo card bonus over card values 2 to 14. CanSpin and Spin work on the configured bet
 * resource, and Spin takes one unit of it and returns null. GetTotalPicks draws a row from the
 * config's PossibleResults by weight and returns its Step, which GetReward turns into a payout
 * scaled by the bet. GetNextValue uses PickFrom to deal the next card according to a
 * HiLoNextFilter, and reports whether the player's guess won.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Engine
{
    public class HiLoBonusMachine : BonusMachine
    {
        HiLoConfig config;
        public HiLoBonusMachine(HiLoConfig hiloConfig)
            : base(hiloConfig)
        {
            config = hiloConfig;
        }

        public HiLoConfig Config { get { return config; } }

        public override bool CanSpin(double bet, User user)
        {
            return user.GetResource(this.Config.BetResource).Count > 0;
        }

        public override Spin Spin(double bet, User user, SpinOptions options)
        {
            // Expects CanSpin to have returned true first, because this decrement does not check
            // the count itself.
            user.GetResource(this.Config.BetResource).Count--;

            return null;

        }

        /// <summary>
        /// Makes a weighted draw: NextDouble(prng) is scaled by the sum of the weights, then each
        /// row's weight is subtracted until the remainder falls inside a row. Example: weights 1
        /// and 3 give a total of 4; a draw of 2.5 is not below 1, drops to 1.5, and is below 3, so
        /// row 1's Step is returned.
        /// </summary>
        public int GetTotalPicks(LCG prng = null)
        {
            float totalWeight = 0;
            foreach (HiLoResult result in config.PossibleResults)
            {
                totalWeight += result.Weight;
            }

            float rand = (float)NextDouble(prng) * totalWeight;
            int pickedRow = 0;
            for (int i = 0; i < config.PossibleResults.Count; i++)
            {
                if (rand < config.PossibleResults[i].Weight)
                {
                    // If no row is hit, pickedRow stays 0 and the first row's step is returned.
                    pickedRow = i;
                    break;
                }
                rand -= config.PossibleResults[i].Weight;
            }
            return config.PossibleResults[pickedRow].Step;
        }

        public double GetReward(int steps, double betAmount)
        {
            // Uses the first row whose Step equals steps; if no row matches, Find yields null and
            // reading Reward throws a NullReferenceException. Example: a Reward of 2.5 with a bet
            // of 100 returns 250.
            return config.PossibleResults.Find(r => r.Step == steps).Reward * betAmount;
        }

        /// <summary>
        /// Adds one entry per row in config order, each Reward times betAmount.
        /// </summary>
        public List<double> GetRewards(double betAmount)
        {
            List<double> rewards = new List<double>();
            foreach (HiLoResult result in config.PossibleResults)
            {
                rewards.Add(result.Reward * betAmount);
            }
            
            return rewards;
        }

        /// <summary>
        /// Counts the cards strictly below and strictly above currentValue and advises the larger
        /// side, and a tie goes to Hi. Example: 8 has six cards on each side, so Hi; 9 has seven
        /// low and five high, so Low.
        /// </summary>
        public HiLoChoice GetLogicalChoice(int currentValue)
        {
            List<int> lowCards = new List<int>();
            List<int> hiCards = new List<int>();
            for (int i = 2; i < 15; i++)
            {
                if (i < currentValue)
                    lowCards.Add(i);
                else if (i > currentValue)
                    hiCards.Add(i);
            }

            if (lowCards.Count > hiCards.Count)
                return HiLoChoice.Low;
            else
                return HiLoChoice.Hi;
        }

        /// <summary>
        /// The current value itself is never put in any of the three lists; allValues holds the low
        /// and high cards together.
        /// </summary>
        public bool GetNextValue(int currentValue, HiLoChoice userChoice, HiLoNextFilter filter, out int nextValue)
        {
            List<int> lowCards = new List<int>();
            List<int> hiCards = new List<int>();
            List<int> allValues = new List<int>();
            for (int i = 2; i < 15; i++)
            {
                if (i < currentValue)
                {
                    lowCards.Add(i);
                    allValues.Add(i);
                }
                else if (i > currentValue)
                {
                    hiCards.Add(i);
                    allValues.Add(i);
                }
            }

            // Fail forces a card from the opposite side, so the player's guess always loses. On an
            // edge card that side is empty, and the equal card, which also loses, is dealt.
            if (filter == HiLoNextFilter.Fail)
            {
                if (userChoice == HiLoChoice.Low)
                    nextValue = hiCards.Count > 0 ? PickFrom(hiCards) : currentValue;
                else //pick value that is less
                    nextValue = lowCards.Count > 0 ? PickFrom(lowCards) : currentValue;
            }
            else if (filter == HiLoNextFilter.LogicalOrRandom || filter == HiLoNextFilter.LogicalOnlyCentered)
            {
                // Is true only when the chosen side holds more than three cards.
                bool logicalPossible = (userChoice == HiLoChoice.Low && lowCards.Count > 3 ||
                        userChoice == HiLoChoice.Hi && hiCards.Count > 3);

                // LogicalOrRandom deals a winning card when the chosen side is large enough, and
                // otherwise any card other than the current one, which may win or lose.
                if (filter == HiLoNextFilter.LogicalOrRandom)
                {
                    //if there are at least 4 cards to pick from
                    if (logicalPossible)
                    {
                        if (userChoice == HiLoChoice.Low)
                            nextValue = PickFrom(lowCards);
                        else
                            nextValue = PickFrom(hiCards);
                    }
                    else
                        nextValue = PickFrom(allValues);
                }
                else //if filter == HiLoNextFilter.LogicalOnlyCentered
                {
                    // LogicalOnlyCentered deals a winning card from 4 to 12 when the side is large
                    // enough, and otherwise a card from the opposite side, so the guess loses.
                    if (logicalPossible)
                    {
                        if (userChoice == HiLoChoice.Low)
                            nextValue = PickFrom(lowCards, true);
                        else
                            nextValue = PickFrom(hiCards, true);
                    }
                    else if (userChoice == HiLoChoice.Low)
                        nextValue = PickFrom(hiCards);
                    else
                        nextValue = PickFrom(lowCards);
                }
            }
            else
                nextValue = PickFrom(allValues);

            // An equal card loses for both Hi and Low; a choice that is neither one returns true.
            if (userChoice == HiLoChoice.Hi)
                return nextValue > currentValue;
            else if (userChoice == HiLoChoice.Low)
                return nextValue < currentValue;
            
            return true;
        }

        /// <summary>
        /// Picks an index uniformly with random. Callers pass centered only for a side of four or
        /// more cards, which always leaves at least two values in range, for example 4 and 5 when
        /// Low is chosen on a 6.
        /// </summary>
        public int PickFrom(List<int> values, bool centered = false)
        {
            //pick card between 4 and 12
            if (centered)
            {
                List<int> centeredValues = new List<int>();
                foreach (int value in values)
                {
                    if (value > 3 && value < 13)
                        centeredValues.Add(value);
                }
                return centeredValues[random.Next(centeredValues.Count)];
            }
            else
                return values[random.Next(values.Count)];
        }
    }
}
