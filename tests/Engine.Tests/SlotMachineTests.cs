/*
 * Engine-level tests that drive SlotMachine directly on small configs assembled in code, so each
 * outcome can be worked out by hand from the strip, the rows and a seeded LCG. Each test builds a
 * config, wraps it in a SlotMachine, and spins with a SpinOptions carrying the generator. It then
 * checks the SpinResult, the user's resources or a feature's state. Where one LCG instance is
 * passed to several spins, its sequence carries on from spin to spin, so outcomes depend on the
 * seed and on how many spins came before.
 */
using System.Collections.Generic;
using System.Linq;
using Engine;
using Engine.Config;
using Xunit;

namespace Engine.Tests
{
    public class SlotMachineTests
    {
        /// <summary>
        /// A three-reel config built in code: every reel has the given strip, and each listed row
        /// is one payline. A x3 pays 5.
        /// </summary>
        private static SlotConfig Build(string[] strip, int rows, params int[] paylineRows)
        {
            // One symbol is made per distinct name, so a strip of A,B,C,B,C yields three symbols,
            // and symbols[0] is the strip's first name, the one the payout pays.
            List<Symbol> symbols = strip.Distinct().Select(n => new Symbol() { Name = n, Type = "Normal" }).ToList();
            SlotConfig config = new SlotConfig() { Name = "Lines", BetResource = "Credits", ReelCount = 3, VisibleSymbolsPerReel = rows };
            config.SymbolVariants.ConfigData.Add(symbols);

            WeightedMachineLayout layout = new WeightedMachineLayout();
            for (int reel = 0; reel < 3; reel++)
            {
                WeightedReelLayout reelLayout = new WeightedReelLayout();
                // Every reel gets the same strip in order, each entry pointing at the shared
                // Symbol of its name, so position 0 shows the strip's first symbol.
                reelLayout.AddRange(strip.Select(n => new WeightedSymbol() { Symbol = symbols.First(s => s.Name == n) }));
                layout.Add(reelLayout);
            }
            config.LayoutVariants.ConfigData.Add(layout);

            List<Payline> paylines = new List<Payline>();
            foreach (int row in paylineRows)
            {
                // The index is the payline's place in the list, so rows 0 and 1 give paylines 0
                // and 1, as the first test reads back.
                Payline payline = new Payline(paylines.Count, 3, rows);
                // Each payline is a straight row: every reel's mask column is true at that row
                // only.
                payline.Mask.ForEach(reel => reel[row] = true);
                paylines.Add(payline);
            }
            config.PaylineVariants.ConfigData.Add(paylines);
            config.Payouts = new List<Payout>() { new LinePayout() { Symbol = symbols[0], Count = 3, Amount = 5, RewardType = "Credits", Type = "Line" } };
            return config;
        }

        [Fact]
        public void SpinPaysEveryPaylineThatMatches()
        {
            // With strip A and three rows every cell is A, so the paylines on rows 0 and 1 both
            // match.
            SlotMachine machine = new SlotMachine(Build(new[] { "A" }, 3, 0, 1), null, null);
            User user = new User() { Credits = 1000 };

            Spin spin = machine.Spin(10, user, new SpinOptions() { PRNG = new LCG(1) });

            Assert.Equal(new[] { 0, 1 }, spin.Result.Winnings.OfType<WinningLine>().Select(w => w.Payline.Index));
            // The bet is taken once and each line pays 5 times it: 1000 - 10 + 2 * 5 * 10 = 1090.
            Assert.Equal(1000 - 10 + 2 * 5 * 10, user.Credits);

            // A free spin costs one unit whatever the bet multiplier.
            SlotConfig freeSpins = Build(new[] { "A" }, 3, 0);
            freeSpins.MachineCategory = MachineConfig.MACHINE_TYPE_FREE_SPIN;
            freeSpins.BetResource = "FreeSpin";
            User multiplied = new User() { BetMultiplier = 2 };
            multiplied.SetResource("FreeSpin", 1);
            // The user holds one FreeSpin under a bet multiplier of 2, so this passes only if the
            // free-spin cost ignores the multiplier.
            Assert.True(new SlotMachine(freeSpins, null, null).CanSpin(1, multiplied));
        }

        [Fact]
        public void SpinAddsItsBetTimesTheLevelsMultiplierToExp()
        {
            SlotMachine machine = new SlotMachine(Build(new[] { "A" }, 1, 0), null, null);
            User user = new User() { Credits = 1000, Level = new Level() { LevelNum = 1, ExpSpinMultiplier = 2 } };

            // Expected exp is bet 10 times ExpSpinMultiplier 2 times ExpMultiplier 1.5, which is
            // 30, both on the result and added to the user.
            Spin spin = machine.Spin(10, user, new SpinOptions() { PRNG = new LCG(1), ExpMultiplier = 1.5 });

            Assert.Equal(30, spin.Result.SpinExp);
            Assert.Equal(30, user.Exp);
        }

        [Fact]
        public void LockedReelsTriggerKeepsItsReelOnTheNextSpin()
        {
            SlotConfig config = Build(new[] { "A", "B", "C", "B", "C" }, 1, 0);
            // An A on reel 0 with anything on the others triggers; the mask 1,0,0 locks reel 0
            // only.
            config.LockedReelsConfigs = new List<LockedReelsConfig>()
            {
                new LockedReelsConfig() { Type = "Line", TriggerSymbolNames = new[] { "A", "*", "*" }, Count = 1, ReelsToLock = new List<int>() { 1, 0, 0 }, EndCondition = "UntilWin" }
            };
            SlotMachine machine = new SlotMachine(config, null, null);
            LockedReelsFeature feature = machine.GetFeature<LockedReelsFeature>();
            User user = new User() { Credits = 1000 };
            // One generator feeds every spin below, so seed 7 fixes how many spins pass before the
            // trigger.
            LCG prng = new LCG(7);

            Spin trigger = machine.Spin(1, user, new SpinOptions() { PRNG = prng });
            while (!feature.LockedReelsActive)
            {
                trigger = machine.Spin(1, user, new SpinOptions() { PRNG = prng });
            }
            Spin next = machine.Spin(1, user, new SpinOptions() { PRNG = prng });

            // A is strip position 0, so the triggering spin and the locked spin after it both stop
            // reel 0 there.
            Assert.Equal(0, trigger.Result.FinalPositions[0]);
            Assert.Equal(0, next.Result.FinalPositions[0]);
            Assert.True(feature.IsReelLocked(0));
        }

        [Fact]
        public void SeededSessionReachesEveryWindowOfShortReels()
        {
            // Five symbols on each of three one-row reels give 5 * 5 * 5 = 125 stop combinations,
            // all of which must turn up within 2000 spins.
            SlotMachine machine = new SlotMachine(Build(new[] { "A", "B", "C", "D", "E" }, 1, 0), null, null);
            User user = new User() { Credits = 100000 };
            LCG prng = new LCG(1);
            HashSet<string> windows = new HashSet<string>();

            for (int spin = 0; spin < 2000; spin++)
            {
                windows.Add(string.Join(",", machine.Spin(1, user, new SpinOptions() { PRNG = prng }).Result.FinalPositions));
            }

            Assert.Equal(5 * 5 * 5, windows.Count);
        }

        [Fact]
        public void WildBurstTurnsItsCellsWildBeforeTheLinesPay()
        {
            SlotConfig config = Build(new[] { "C" }, 1, 0);
            // The strip shows only C and the single payout is for A, so without wilds nothing
            // pays.
            config.Symbols.Add(new Symbol() { Name = "W", Type = "Wild" });
            config.Payouts = new List<Payout>() { new LinePayout() { Symbol = new Symbol() { Name = "A", Type = "Normal" }, Count = 3, Amount = 5, RewardType = "Credits", Type = "Line" } };
            config.WildBurstOptions = new List<WildBurstOption>() { new WildBurstOption() { Quantity = 1, Weight = 1 } };
            config.WildBurstPositionWeights = new List<WildBurstPositionWeight>() { new WildBurstPositionWeight() { X = 1, Y = 0, Weight = 1 } };
            // The grid is indexed [x, y]: three cells across three reels, one high.
            config.WildBurstShape = new WildBurstShape() { Width = 3, Height = 1, Grid = new bool[,] { { true }, { true }, { true } } };
            SlotMachine machine = new SlotMachine(config, null, null);
            User user = new User() { Credits = 1000 };

            Spin spin = machine.Spin(10, user, new SpinOptions() { PRNG = new LCG(1) });

            // Anchored at reel 1, the three-wide burst covers reels 1 and 2 only, leaving C on
            // reel 0; C,W,W pays nothing.
            Assert.Equal(new[] { "C", "W", "W" }, spin.Result.MachineSymbols.Select(r => r[0].Name));
            Assert.Empty(spin.Result.Winnings);
            // The machine reads this same config object, so moving the anchor takes effect on the
            // next spin without rebuilding.
            config.WildBurstPositionWeights[0].X = 0;
            spin = machine.Spin(10, user, new SpinOptions() { PRNG = new LCG(1) });
            Assert.Equal(new Point(0, 0), spin.Result.DisplayMechanics.OfType<WildBurstDisplayMechanic>().Single().Points.Single());
            // Three wilds fill the row and pay as the A line: 5 times the bet of 10.
            Assert.Equal(5 * 10, spin.GetCreditsAwarded());
        }
    }
}
