/*
 * Generates the full pick sequence for a pick-until-fail bonus. BuildWinnings draws results by
 * weight without replacement until the configured number of EndBonus results has been picked. It
 * holds back the last EndBonus until enough prize picks have been made. It returns the picks in
 * order and reports the untouched results through NonWinnings. CanSpin checks for a positive bet
 * resource, and Spin spends one unit of it.
 */
using System.Collections.Generic;

namespace Engine
{
    public class PickRandomBonusMachine : BonusMachine
    {
        private PickRandomConfig config;

        public PickRandomBonusMachine(PickRandomConfig pickConfig) : base(pickConfig)
        {
            config = pickConfig;
        }

        public PickRandomConfig Config
        {
            get
            {
                return config;
            }
        }
        
        public override bool CanSpin(double bet, User user)
        {
            return user.GetResource(Config.BetResource).Count > 0;
        }

        public override Spin Spin(double bet, User user, SpinOptions options)
        {
            user.GetResource(Config.BetResource).Count--;

            return null;
        }

        /// <summary>
        /// prng is passed to NextDouble for every draw. EndBonus picks are enqueued along with
        /// prizes, so callers see the end markers in the winnings queue.
        /// </summary>
        public Queue<Resource> BuildWinnings(double betAmount, out Queue<Resource> NonWinnings, LCG prng = null)
        {
            Queue<Resource> winnings = new Queue<Resource>();
            NonWinnings = new Queue<Resource>();

            List<PickRandomResult> Pool = new List<PickRandomResult>();

            foreach (PickRandomResult result in config.PossibleResults)
            {
                Pool.Add(result);
            }
            
            int numPicks = 0;
            int totalNonEndPicks = 0;
            // numPicks counts only EndBonus picks, so the loop runs until NumberFailPicksEndBonus
            // of them are drawn. With that setting at 0, no picks are made and every result goes
            // to NonWinnings.
            while (numPicks < Config.NumberFailPicksEndBonus)
			{
				float totalWeight = 0.0f;
				foreach (PickRandomResult poolResult in Pool)
				{
					totalWeight += poolResult.Weight;
				}
				float randomWeight = (float)NextDouble(prng) * totalWeight;
				int randomResultIndex = 0;
				
				for (int j = 0; j < Pool.Count; j++)
				{
					if (randomWeight < Pool[j].Weight)
					{
						randomResultIndex = j;
						break;
					}
					else
					{
						randomWeight -= Pool[j].Weight;
					}
				}
				PickRandomResult result = Pool[randomResultIndex];

				if(result.UnscaledWin.Name == "EndBonus")
				{
					// Rejects the final EndBonus while fewer than MinimumPicks prize picks exist;
					// continue redraws with the pool unchanged. Example: NumberFailPicksEndBonus 2
					// and MinimumPicks 3 accept the first EndBonus at any time but refuse the
					// second until three prizes are picked.
					if(numPicks + 1 == config.NumberFailPicksEndBonus && totalNonEndPicks < Config.MinimumPicks)
					{
						continue;
					}
				}
				else
				{
					totalNonEndPicks++;
				}

				winnings.Enqueue(
					new Resource()
						{
							Name = result.UnscaledWin.Name,
							Count = result.ScaleResult ? result.UnscaledWin.Count*betAmount : result.UnscaledWin.Count
						});

				// The removed result cannot be drawn again, and the next draw's total weight drops
				// by its weight.
				Pool.Remove(result);

				if(result.UnscaledWin.Name == "EndBonus")
				{
					numPicks++;
				}
            }

            foreach (PickRandomResult poolResult in Pool)
            {
                NonWinnings.Enqueue(new Resource()
                                    {
                                        Name = poolResult.UnscaledWin.Name,
                                         Count = poolResult.ScaleResult ? poolResult.UnscaledWin.Count * betAmount : poolResult.UnscaledWin.Count
                                     });
            }
            
            return winnings;
        }
    }
}
