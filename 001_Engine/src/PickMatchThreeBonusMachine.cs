/*
 * Runs one match-three pick bonus. Each spin spends one bet resource and chooses the winning prize
 * from the configured results by weight. The prize is credited to the user, and the amount and the
 * winner's multiplier are written to the user's wheel resources. It then builds the reveal
 * sequence: two copies of the winner plus filler results, shuffled, with the third copy of the
 * winner appended last, so the match is completed only on the final pick. The unchosen results are
 * reported as non-winning resources with their bet-scaled values.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Engine
{
    public class PickMatchThreeBonusMachine : BonusMachine
    {
        private PickMatchThreeBonusConfig config;
        public PickMatchThreeBonusMachine(PickMatchThreeBonusConfig pickConfig) : base(pickConfig)
        {
            config = pickConfig;
        }

        public PickMatchThreeBonusConfig Config
        {
            get
            {
                return config;
            }
        }

        /// <summary>
        /// True while the user holds a positive count of the bet resource. Spin does not repeat
        /// this check, so callers must ask CanSpin first.
        /// </summary>
        public override bool CanSpin(double bet, User user)
        {
            return user.GetResource(Config.BetResource).Count > 0;
        }

        public override Spin Spin(double bet, User user, SpinOptions options)
        {
            // Spends one unit of the bet resource up front, without checking the count.
            user.GetResource(Config.BetResource).Count--;

            Spin outcome = new Spin();

            List<Resource> winningResources = new List<Resource>();
            List<Resource> nonWinningResources = new List<Resource>();

            // Working copy of the results, so the removals below leave the config's list intact.
            List<PickRandomResult> Pool = new List<PickRandomResult>();

            foreach (PickRandomResult result in Config.PossibleResults)
            {
                Pool.Add(result);
            }

            // Weights are cast to int, so fractional weights truncate (a weight of 2.7 counts as
            // 2). The draw uses the inherited random, not options.PRNG.
            WeightedTable<PickRandomResult> prizeTable = new WeightedTable<PickRandomResult>(w => (int)w.Weight, Pool);
            PickRandomResult winningItem = prizeTable.Select(random.Next(prizeTable.Sum));

            // Example: five possible results give numPicks 8. numWinningNumbers is then a value
            // from 3 through 7, since random.Next(5) yields 0 to 4.
            int numPicks = (Config.PossibleResults.Count - 1) * 2;
            int numWinningNumbers = random.Next(numPicks - 3) + 3;
            // The winner leaves the pool, so it is neither listed as non-winning nor picked as
            // filler.
            Pool.Remove(winningItem);

            // Scaled prizes are multiplied by the bet, e.g. an unscaled count of 10 at bet 2 pays
            // 20. Unscaled prizes pay their count as is.
            double betWin = winningItem.ScaleResult ? winningItem.UnscaledWin.Count * bet : winningItem.UnscaledWin.Count;

            Resource res = new Resource()
            {
                Name = winningItem.UnscaledWin.Name
                ,
                Count = betWin
            };

            // Overwrites the user's wheel total and multiplier resources with this win's amount
            // and the winner's multiplier.
            user.SetResource(MegaWheelConfig.WHEEL_TOTAL_SPIN_RESOURCE_NAME, betWin);
            user.SetResource(MegaWheelConfig.WHEEL_MULTIPLIER_RESOURCE_NAME, winningItem.Multiplier);

            winningResources.Add(res);
            user.UpdateResource(res);

            foreach (PickRandomResult poolResult in Pool)
            {
                nonWinningResources.Add(new Resource()
                                        {
                                            Name = poolResult.UnscaledWin.Name,
                                            Count = poolResult.ScaleResult ? poolResult.UnscaledWin.Count*bet : poolResult.UnscaledWin.Count
                                        });
            }

            // Seeds the reveal list with two copies of the winner; the third copy is appended
            // after shuffling.
            List<PickRandomResult> winningList = new List<PickRandomResult>();
            winningList.Add(winningItem);
            winningList.Add(winningItem);

            // Fills up to numWinningNumbers entries, redrawing any result whose asset already
            // appears twice, so no asset other than the winner's can reach three matches. Example:
            // with numWinningNumbers 3, one filler is added, giving four reveals in total.
            for (int i = 2; i < numWinningNumbers; i++)
            {
                bool picked = false;
                while (!picked)
                {
                    int pick = random.Next(Pool.Count);
                    int numInPick = winningList.Count(s => s.Asset == Pool[pick].Asset);
                    if (numInPick < 2)
                    {
                        picked = true;
                        winningList.Add(Pool[pick]);
                    }
                }
            }

            // OrderBy on a fresh random key per item shuffles the list. Appending the winner
            // afterwards guarantees the final pick completes the match.
            List<PickRandomResult> winningListOrdered = winningList.OrderBy(x => random.Next()).ToList();
            winningListOrdered.Add(winningItem);

            outcome.Result.WinningResources = winningResources;
            outcome.Result.NonWinningResources = nonWinningResources;
            // The queue hands the picks out in reveal order, ending with the winner.
            outcome.Result.TotalPicks = new Queue<PickRandomResult>(winningListOrdered);
            outcome.Result.WinningAssetName = winningItem.Asset;

            return outcome;
        }
    }
}
