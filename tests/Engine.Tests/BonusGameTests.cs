/*
 * Checks each bonus-game machine against its workbook in the data folder, looking at what a spin
 * takes from a User and what it gives back. Each test builds a machine from its config through
 * Load and a player through Player. It then spins with default options, or with a seeded LCG so
 * that picks and wheel results repeat. Several tests check that a spin uses one unit of the
 * triggering resource and that CanSpin refuses once it is spent. The match-three test chains into
 * the mega wheel through resources the first machine leaves on the user.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Engine;
using Xunit;

namespace Engine.Tests
{
    public class BonusGameTests
    {
        /// <summary>
        /// Opens data/&lt;workbook&gt;.xls and passes the stream to the given config constructor,
        /// for example data/HiLo.xls for "HiLo". The using block disposes the stream as soon as
        /// read returns, so the config must finish reading inside that call.
        /// </summary>
        private static T Load<T>(string workbook, Func<Stream, T> read)
        {
            using (FileStream stream = File.OpenRead(Path.Combine("data", workbook + ".xls")))
            {
                return read(stream);
            }
        }

        /// <summary>
        /// Every player starts with 1000 credits and a bet of 10, the base that the credit
        /// assertions add to, plus count units of the named resource.
        /// </summary>
        private static User Player(string resource, double count)
        {
            User user = new User() { Credits = 1000, BetAmount = 10 };
            user.SetResource(resource, count);
            return user;
        }

        [Fact]
        public void PickUntilFailStopsAtTheFailCountAndNotBeforeMinimumPicks()
        {
            PickRandomBonusMachine machine = new PickRandomBonusMachine(Load("PickRandom", s => new PickRandomConfig(s)));
            User user = Player("Bonus", 1);

            // One unit of Bonus allows a spin at bet 10, the spin leaves the count at 0, and
            // CanSpin then refuses.
            Assert.True(machine.CanSpin(10, user));
            machine.Spin(10, user, new SpinOptions());
            Assert.Equal(0, user.GetResource("Bonus").Count);
            Assert.False(machine.CanSpin(10, user));

            // BuildWinnings is called directly with 40 different seeds, so each pick sequence
            // differs but can be replayed; nonWinnings receives the tiles that were not revealed.
            for (uint seed = 1; seed <= 40; seed++)
            {
                Queue<Resource> nonWinnings;
                List<Resource> picks = machine.BuildWinnings(10, out nonWinnings, new LCG(seed)).ToList();

                // For every seed the test expects exactly two EndBonus picks, with the second one
                // closing the sequence, and at least two other picks. Revealed and unrevealed
                // tiles must total seven, and credit prizes may only be 50, 100 or 200.
                Assert.Equal(2, picks.Count(p => p.Name == "EndBonus"));
                Assert.Equal("EndBonus", picks.Last().Name);
                Assert.True(picks.Count(p => p.Name != "EndBonus") >= 2);
                Assert.Equal(7, picks.Count + nonWinnings.Count);
                Assert.All(picks.Where(p => p.Name == "Credits"), p => Assert.Contains(p.Count, new[] { 50.0, 100, 200 }));
            }
        }

        [Fact]
        public void PickNCreditsItsPicks()
        {
            PickNBonusMachine machine = new PickNBonusMachine(Load("PickN", s => new PickNConfig(s)));
            User user = Player("Bonus", 1);

            // Seed 3 fixes the picks: three are revealed and two are left unrevealed. Credits
            // picks are added to the 1000 base, and FreeSpin picks become the FreeSpin resource
            // count.
            Spin spin = machine.Spin(10, user, new SpinOptions() { PRNG = new LCG(3) });

            Assert.Equal(0, user.GetResource("Bonus").Count);
            Assert.Equal(3, spin.Result.WinningResources.Count);
            Assert.Equal(2, spin.Result.NonWinningResources.Count);
            Assert.Equal(1000 + spin.Result.WinningResources.Where(r => r.Name == "Credits").Sum(r => r.Count), user.Credits);
            Assert.Equal(spin.Result.WinningResources.Where(r => r.Name == "FreeSpin").Sum(r => r.Count), user.GetResource("FreeSpin").Count);
        }

        [Fact]
        public void PickMatchThreeFeedsTheMegaWheel()
        {
            PickMatchThreeBonusMachine picks = new PickMatchThreeBonusMachine(Load("PickMatchThree", s => new PickMatchThreeBonusConfig(s)));
            MegaWheelBonusMachine wheel = new MegaWheelBonusMachine(Load("MegaWheel", s => new MegaWheelConfig(s)));
            User user = Player("Bonus", 1);

            // No seed is given, so the assertions that follow must hold for any board the machine
            // deals.
            Spin spin = picks.Spin(10, user, new SpinOptions());

            List<PickRandomResult> tiles = spin.Result.TotalPicks.ToList();
            // The last tile revealed is the match: its asset is the winning asset and the only one
            // shown three times, while every decoy asset appears at most twice.
            Assert.Equal(spin.Result.WinningAssetName, tiles.Last().Asset);
            Assert.Equal(3, tiles.Count(t => t.Asset == spin.Result.WinningAssetName));
            Assert.All(tiles.GroupBy(t => t.Asset).Where(g => g.Key != spin.Result.WinningAssetName), g => Assert.True(g.Count() < 3));
            PickRandomResult won = tiles.Last();
            // The matched tile's unscaled win count becomes the number of wheel spins and its
            // multiplier is stored for the wheel, both as user resources named by MegaWheelConfig
            // constants.
            Assert.Equal(won.UnscaledWin.Count, user.GetResource(MegaWheelConfig.WHEEL_TOTAL_SPIN_RESOURCE_NAME).Count);
            Assert.Equal(won.Multiplier, user.GetResource(MegaWheelConfig.WHEEL_MULTIPLIER_RESOURCE_NAME).Count);

            Assert.True(wheel.CanSpin(10, user));
            Spin wheelSpin = wheel.Spin(10, user, new SpinOptions() { PRNG = new LCG(1) });
            double paid = wheelSpin.Result.Winnings.Single().Payout.Amount;
            // The wheel pays one slice of 1, 2, 5 or 10 times the bet of 10 times the stored
            // multiplier, so with a multiplier of 3 a slice of 5 pays 150; the payout goes to
            // credits and uses one stored wheel spin.
            Assert.Contains(paid, new[] { 1.0, 2, 5, 10 }.Select(m => m * 10 * won.Multiplier));
            Assert.Equal(1000 + paid, user.Credits);
            Assert.Equal(won.UnscaledWin.Count - 1, user.GetResource(MegaWheelConfig.WHEEL_TOTAL_SPIN_RESOURCE_NAME).Count);
        }

        [Fact]
        public void PickMatchThreeShowsEveryOtherPrizeAsADecoy()
        {
            PickMatchThreeBonusMachine machine = new PickMatchThreeBonusMachine(Load("PickMatchThree", s => new PickMatchThreeBonusConfig(s)));
            HashSet<string> decoys = new HashSet<string>();

            // Each of the 300 unseeded spins uses a fresh player. The test relies on that many
            // draws showing all four non-winning assets as decoys at least once.
            for (int i = 0; i < 300; i++)
            {
                Spin spin = machine.Spin(10, Player("Bonus", 1), new SpinOptions());
                decoys.UnionWith(spin.Result.TotalPicks.Select(t => t.Asset).Where(a => a != spin.Result.WinningAssetName));
            }

            Assert.Equal(new[] { "Coin", "Crown", "Gem", "Star" }, decoys.OrderBy(a => a));
        }

        [Fact]
        public void HiLoPaysItsStepsAndTheFailFilterForcesALoss()
        {
            HiLoBonusMachine machine = new HiLoBonusMachine(Load("HiLo", s => new HiLoConfig(s)));
            // Two Bonus units, so one spin leaves one unit behind.
            User user = Player("Bonus", 2);

            machine.Spin(10, user, new SpinOptions());
            Assert.Equal(1, user.GetResource("Bonus").Count);
            // Rewards scale with the bet: at bet 10 the steps are 10, 20, 50 and 100. GetReward(3,
            // 10) gives 50, the third of them, so the step argument counts from 1.
            Assert.Equal(new[] { 10.0, 20, 50, 100 }, machine.GetRewards(10));
            Assert.Equal(50, machine.GetReward(3, 10));
            Assert.Contains(machine.GetTotalPicks(new LCG(5)), new[] { 1, 2, 3, 4 });
            // The logical choice is Hi on a low card such as 4 and Low on a high card such as 12.
            Assert.Equal(HiLoChoice.Hi, machine.GetLogicalChoice(4));
            Assert.Equal(HiLoChoice.Low, machine.GetLogicalChoice(12));

            // With the Fail filter, GetNextValue returns false and the next card lands on the
            // losing side. It falls below the card after Hi and above it after Low, for every card
            // from 3 to 13.
            for (int card = 3; card <= 13; card++)
            {
                int next;
                Assert.False(machine.GetNextValue(card, HiLoChoice.Hi, HiLoNextFilter.Fail, out next));
                Assert.True(next < card);
                Assert.False(machine.GetNextValue(card, HiLoChoice.Low, HiLoNextFilter.Fail, out next));
                Assert.True(next > card);
            }
            // On an edge card no card lies on the other side, and the equal card loses.
            int edge;
            Assert.False(machine.GetNextValue(2, HiLoChoice.Hi, HiLoNextFilter.Fail, out edge));
            Assert.False(machine.GetNextValue(14, HiLoChoice.Low, HiLoNextFilter.Fail, out edge));
        }

        [Fact]
        public void TimedPickAndConsumeOneSpendOneUnitAPlay()
        {
            TimedPickBonusMachine timed = new TimedPickBonusMachine(Load("TimedPick", s => new TimedPickConfig(s)));
            ConsumeOneResourceMachine consume = new ConsumeOneResourceMachine(Load("ConsumeOne", s => new ConsumeOneConfig(s)));
            // Both machines draw on the same two Bonus units. One spin on each uses them up, so
            // neither machine can spin afterwards.
            User user = Player("Bonus", 2);

            timed.Spin(10, user, new SpinOptions());
            consume.Spin(10, user, new SpinOptions());

            // The timed pick workbook offers total multipliers of 2, 3 and 5.
            Assert.Equal(new[] { 2.0, 3, 5 }, timed.Config.PossibleTotalMultipliers.Select(m => m.Count));
            Assert.Equal(0, user.GetResource("Bonus").Count);
            Assert.False(consume.CanSpin(10, user));
            Assert.False(timed.CanSpin(10, user));
        }

        [Fact]
        public void TripleWheelSumsCreditsTimesMultipliersPlusJackpots()
        {
            TripleWheelBonusMachine machine = new TripleWheelBonusMachine(Load("TripleWheel", s => TripleWheelConfig.FromFile(s)));

            // Seed 9 fixes the spin, and a bet of 10 scales the credit slices. The result carries
            // one ticker and one resource for each of the three wheels.
            TripleWheelResult result = machine.GetResult(10, Player("Bonus", 1), false, new LCG(9));

            Assert.Equal(3, result.Tickers.Count);
            Assert.Equal(3, result.Resources.Count);
            for (int i = 0; i < result.Tickers.Count; i++)
            {
                // Each wheel's resource must match the slice at its reward index. A Credits slice
                // pays its bet multiplier times the bet of 10; any other slice keeps its
                // multiplier unscaled.
                TripleWheelPayout slice = machine.Config.Payouts[result.Tickers[i].Name][machine.GetRewardIndex(result, result.Tickers[i])];
                Assert.Equal(slice.Resource == "Credits" ? slice.BetMultiplier * 10 : slice.BetMultiplier, result.Resources[i].Count);
            }

            TripleWheelResult known = new TripleWheelResult()
            {
                Resources = new List<Resource>()
                {
                    new Resource() { Name = "Credits", Count = 100 },
                    new Resource() { Name = "CreditsMultiplier", Count = 2 },
                    new Resource() { Name = "CreditsMultiplier", Count = 3 },
                    new Resource() { Name = "JackpotCredits", Count = 500 }
                },
                Indexes = new Dictionary<string, int>() { { "WheelLayoutGreen", 2 } }
            };
            // The multipliers add rather than compound: 100 × (2 + 3) + 500 = 1000.
            Assert.Equal(1000, machine.CalculateWins(known).Count);
            // Stored index 2 on the green wheel with a ticker offset of 1 resolves to slice 0.
            Assert.Equal(0, machine.GetRewardIndex(known, new TickerData() { Name = "WheelLayoutGreen", IndexOffset = 1 }));
        }

        [Fact]
        public void PreFreeSpinsWheelSpendsTheWholeBalanceAndNeverRollsAResultTwice()
        {
            PreFSWheelBonusMachine machine = new PreFSWheelBonusMachine(Load("PreFSWheel", s => new PreFSWheelConfig(s)));
            User user = Player("WheelSpins", 3);
            // The options are reused by the retrigger below, so its CFStateContainer carries the
            // first spin's eliminations into the second spin.
            SpinOptions options = new SpinOptions() { PRNG = new LCG(11), CFStateContainer = new CrossFeatureStateContainer() };

            // One Spin call uses all three WheelSpins.
            PreFSWheelBonusResult first = (PreFSWheelBonusResult)machine.Spin(1, user, options).Result;

            Assert.Equal(0, user.GetResource("WheelSpins").Count);
            // The three selections are distinct, none has a bet multiplier of 8, and their
            // multipliers sum to the scatter value left in the shared cross-feature state.
            Assert.Equal(3, first.Selected.Distinct().Count());
            Assert.DoesNotContain(first.Selected, r => r.BetMultiplier == 8);
            Assert.Equal(first.Selected.Sum(r => r.BetMultiplier), options.CFStateContainer.GetState<DynamicScatterCFState>().ScatterValue);

            user.SetResource("WheelSpins", 5);
            // Five spins on a retrigger select only one result. It differs from the first
            // selections, which are reported back as previously eliminated.
            PreFSWheelBonusResult retrigger = (PreFSWheelBonusResult)machine.Spin(1, user, options).Result;
            Assert.Single(retrigger.Selected);
            Assert.Empty(retrigger.Selected.Intersect(first.Selected));
            Assert.Equal(first.Selected, retrigger.PreviouslyEliminated);

            // A retrigger whose results left all weigh zero rolls none.
            machine.Config.Results.ForEach(r => r.WeightForRetriggers = 0);
            // A fresh container and seed make the one-spin call a first trigger, so the two-spin
            // call that follows is a retrigger facing only zero weights. The config change is not
            // undone, so this machine is not used afterwards.
            SpinOptions unweighted = new SpinOptions() { PRNG = new LCG(11), CFStateContainer = new CrossFeatureStateContainer() };
            machine.Spin(1, Player("WheelSpins", 1), unweighted);
            Assert.Empty(((PreFSWheelBonusResult)machine.Spin(1, Player("WheelSpins", 2), unweighted).Result).Selected);
        }

        [Fact]
        public void MemoryWheelNeverRepeatsAnEliminatedSliceAndGrantsOnEnd()
        {
            SimpleMemoryWheelBonusMachine machine = new SimpleMemoryWheelBonusMachine(Load("MemoryWheel", s => SimpleMemoryWheelConfig.FromFile(s)));
            User user = Player("Bonus", 5);
            SpinOptions options = new SpinOptions() { PRNG = new LCG(4), CFStateContainer = new CrossFeatureStateContainer() };
            List<double> removed = new List<double>();
            double paid = 0;

            // The loop spins until the machine grants free spins. Each spin removes one slice,
            // reported as an IndexRemoved payout whose amount identifies that slice, and pays one
            // BonusWinning.
            while (user.GetResource("FreeSpin").Count == 0)
            {
                List<Winning> wins = machine.Spin(10, user, options).Result.Winnings;
                removed.Add(wins.Single(w => w.Payout.RewardType == "IndexRemoved").Payout.Amount);
                paid += wins.OfType<BonusWinning>().Single().Payout.Amount;
            }

            // No slice is removed twice, every bonus payout reaches credits, five free spins are
            // granted, and each spin took one Bonus unit.
            Assert.Equal(removed.Count, removed.Distinct().Count());
            Assert.Equal(1000 + paid, user.Credits);
            Assert.Equal(5, user.GetResource("FreeSpin").Count);
            Assert.Equal(5 - removed.Count, user.GetResource("Bonus").Count);
        }

        [Fact]
        public void PyramidFirstGamePaysAtLeastTheMinimum()
        {
            PyramidProgressiveMachine machine = new PyramidProgressiveMachine(Load("Pyramid", s => new PyramidProgressiveConfig(s)));
            User user = Player("Bonus", 1);

            Queue<Resource> nonWinnings;
            // Seed 2 fixes the board. Passing the user lets the first game set the
            // firstJackpotPlayed flag on it.
            List<Resource> picks = machine.BuildWinnings(user, 10, out nonWinnings, new LCG(2)).ToList();

            Assert.True(user.HasFlag("firstJackpotPlayed"));
            // The first game pays at least FtueMinWinMult times the bet of 10 in credits, unless a
            // jackpot pick appears, and it always includes at least two credit picks.
            Assert.True(picks.Where(p => p.Name == "Credits").Sum(p => p.Count) >= PyramidProgressiveConfig.FtueMinWinMult * 10 || picks.Any(p => p.Name.Contains("Jackpot")));
            Assert.True(picks.Count(p => p.Name == "Credits") >= 2);
        }

        [Fact]
        public void PurchaseSweetenerChargesOneUnitAReward()
        {
            // The machine is built directly from a config naming Sweetener as its bet resource, so
            // one Sweetener unit allows exactly one spin.
            PurchaseSweetenerMachine machine = new PurchaseSweetenerMachine(new PurchaseSweetenerBaseConfig() { BetResourceName = "Sweetener" }, new PurchaseSweetenerBaseMachine());
            User user = Player("Sweetener", 1);

            Assert.True(machine.CanSpin(user));
            machine.Spin(user);
            Assert.False(machine.CanSpin(user));
        }
    }
}
