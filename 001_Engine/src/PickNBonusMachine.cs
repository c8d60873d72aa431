/*
 * Runs a pick-N bonus in which every spin spends one bet resource and draws Config.TotalPicks
 * distinct results by weight, without replacement, from the configured list. The drawn results
 * become winning resources, credited to the user in one UpdateResources call. Whatever stays in
 * the pool is reported as non-winning. Both lists apply bet scaling where a result asks for it.
 */
using System.Collections.Generic;

namespace Engine
{
    public class PickNBonusMachine : BonusMachine
    {
        private PickNConfig config;

        public PickNBonusMachine(PickNConfig pickConfig) : base(pickConfig)
        {
            config = pickConfig;
        }

        public PickNConfig Config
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
            // Spends one bet unit without checking it; CanSpin is the guard.
            user.GetResource(Config.BetResource).Count--;

            Spin outcome = new Spin();

            List<Resource> winningResources = new List<Resource>();
            List<Resource> nonWinningResources = new List<Resource>();

            // Copy of the results, so removing picks from it leaves the config untouched.
            List<PickRandomResult> Pool = new List<PickRandomResult>();
            
            foreach (PickRandomResult result in config.PossibleResults)
            {
                Pool.Add(result);
            }
            
            for (int i = 0; i < Config.TotalPicks; i++)
            {
                // The total is recomputed on each pass because the previous pick was removed from
                // the pool.
                float totalWeight = 0.0f;
                foreach (PickRandomResult poolResult in Pool)
                {
                    totalWeight += poolResult.Weight;
                }
                float randomWeight = (float)NextDouble(options.PRNG) * totalWeight;
                int randomResultIndex = 0;

                // Walks the pool subtracting weights until the draw falls inside one entry's band.
                // Example: weights 1 and 3 (total 4) with a draw of 2.5: 2.5 is not below 1, so it
                // becomes 1.5, which is below 3, and index 1 is chosen. If no band catches the
                // draw, index 0 is kept.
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

                winningResources.Add(new Resource()
                                     {
                                         Name = result.UnscaledWin.Name,
                                         Count = result.ScaleResult ? result.UnscaledWin.Count * bet : result.UnscaledWin.Count
                                     });

                // Removing the pick stops it being drawn again and keeps it out of the non-winning
                // list.
                Pool.Remove(result);
            }

            foreach (PickRandomResult poolResult in Pool)
            {
                nonWinningResources.Add(new Resource()
                                     {
                                         Name = poolResult.UnscaledWin.Name,
                                         Count = poolResult.ScaleResult ? poolResult.UnscaledWin.Count * bet : poolResult.UnscaledWin.Count
                                     });
            }

            // Credits all picks to the user at once, after the draws finish.
            user.UpdateResources(winningResources);

            outcome.Result.WinningResources = winningResources;
            outcome.Result.NonWinningResources = nonWinningResources;

            return outcome;
        }
    }
}
