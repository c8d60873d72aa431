/*
 * Checks SingleLineSlotMachine and its workbook config: loading, seeded wins, bonus triggers and
 * losses, bet checks, repeatability, config rejections, near-hit hints, RTP-up retries and
 * progressive jackpots. Spins go through SpinOnce with a seeded LCG so every expected outcome
 * repeats. Window flattens the visible symbols so that two spins can be compared as strings.
 */
using System;
using System.IO;
using System.Linq;
using Engine;
using Xunit;

namespace Engine.Tests
{
    public class SingleLineSlotTests
    {
        /// <summary>
        /// The stream is disposed once the constructor returns, so the config reads the whole
        /// workbook up front.
        /// </summary>
        private static SingleLineSlotConfig Load(string workbook)
        {
            using (FileStream stream = File.OpenRead(Path.Combine("data", workbook + ".xls")))
            {
                return new SingleLineSlotConfig(stream);
            }
        }

        private static Spin SpinOnce(SingleLineSlotMachine machine, User user, uint seed)
        {
            // Always spins at bet 10 with the given seed; the user's own credits and bet settings
            // decide what the spin charges.
            return machine.Spin(10, user, new SpinOptions() { PRNG = new LCG(seed) });
        }

        private static string Window(Spin spin)
        {
            // Reels are joined with "|" and the symbols within a reel with ",", as in
            // "Wild,Blank,Bonus|...". Two spins give equal strings only if every visible symbol
            // matches.
            return string.Join("|", spin.Result.MachineSymbols.Select(reel => string.Join(",", reel.Select(s => s.Name))));
        }

        [Fact]
        public void WorkbookLoadsSymbolsReelsPayoutsAndLosses()
        {
            SingleLineSlotConfig config = Load("Classic");

            Assert.Equal("Classic", config.Name);
            Assert.Equal(new[] { "Seven", "Bar", "Cherry", "Wild", "Bonus", "Blank" }, config.Symbols.Select(s => s.Name));
            Assert.Equal(2, config.Symbols.First(s => s.Name == "Wild").Multiplier);
            // Three reels of ten stops each; the single payline's mask selects the middle row of
            // the first reel.
            Assert.Equal(3, config.Layout.Count);
            Assert.All(config.Layout, reel => Assert.Equal(10, reel.Count));
            Assert.Equal(new[] { false, true, false }, config.Paylines.Single().Mask[0]);

            // The second payout row is Bar paying 20, and its wild multiplier of 2 has chance 0.2.
            SingleLinePayoutConfig bar = config.LinePayouts[1];
            Assert.Equal("Bar", bar.Payout.Symbol.Name);
            Assert.Equal(20, bar.Payout.Amount);
            Assert.Equal(0.2, bar.WildChances.Single(w => w.Multiplier == 2).Chance);
            Assert.Equal(5, config.LinePayouts.Count);

            // The NearHit loss pattern comes before the Default one, and the only anticipation is
            // a LineAnticipation.
            Assert.Equal(new[] { SingleLineLossConfig.PatternType.NearHit, SingleLineLossConfig.PatternType.Default }, config.LossConfigs.Select(l => l.OptionalPatternType));
            Assert.IsType<LineAnticipation>(config.Anticipation.Single());
        }

        [Fact]
        public void SeededWinPaysItsPayoutRowAndLossCostsOnlyTheBet()
        {
            SingleLineSlotMachine machine = new SingleLineSlotMachine(Load("Classic"));

            User winner = new User() { Credits = 1000, BetAmount = 10 };
            // Seed 938 lands the Bar line with a doubling wild, so the winner ends with 1000 - 10
            // + 400 = 1390.
            Spin win = SpinOnce(machine, winner, 938);
            WinningLine line = Assert.IsType<WinningLine>(win.Result.Winnings.Single());
            Assert.Equal("Bar", line.Payout.Symbol.Name);
            Assert.Equal(2, line.Multiplier);
            // Bar x3 pays 20 per unit of bet, doubled by the wild.
            Assert.Equal(1000 - 10 + 20 * 10 * 2, winner.Credits);

            User bonusWinner = new User() { Credits = 1000, BetAmount = 10 };
            // Seed 238 triggers the bonus: five free spins are granted and credits only lose the
            // bet.
            SpinOnce(machine, bonusWinner, 238);
            Assert.Equal(5, bonusWinner.GetResource("FreeSpin").Count);
            Assert.Equal(990, bonusWinner.Credits);

            User loser = new User() { Credits = 1000, BetAmount = 10 };
            // Seed 2 is a plain loss: no winnings, and only the bet of 10 is taken.
            Spin loss = SpinOnce(machine, loser, 2);
            Assert.Empty(loss.Result.Winnings);
            Assert.Equal(990, loser.Credits);

            // A clone spins the same win.
            Assert.Equal(Window(win), Window(SpinOnce(machine.Clone(), new User() { Credits = 1000, BetAmount = 10 }, 938)));
        }

        [Fact]
        public void CanSpinChecksTheBetAsSpinTakesIt()
        {
            SingleLineSlotMachine machine = new SingleLineSlotMachine(Load("Classic"));
            User user = new User() { Credits = 15, BetAmount = 10, BetMultiplier = 2 };

            // A bet of 10 with multiplier 2 costs 20, so 15 credits are refused and 20 are enough.
            Assert.False(machine.CanSpin(10, user));
            user.Credits = 20;
            Assert.True(machine.CanSpin(10, user));
            // A free spin costs one unit whatever the multiplier.
            user.SetResource("FreeSpin", 1);
            // A separate ClassicFreeSpins config is checked at bet 1.
            Assert.True(new SingleLineSlotMachine(Load("ClassicFreeSpins")).CanSpin(1, user));
        }

        [Theory]
        [InlineData("Classic", 4u, "")]
        [InlineData("Mystery", 7u, "Seven,Wild2,Wild3")]
        public void SameSeedGivesTheSameSpin(string workbook, uint seed, string mysteryReveal)
        {
            SingleLineSlotMachine machine = new SingleLineSlotMachine(Load(workbook));

            // Eight spins use the same seed and fresh users with 100 credits. All windows, awards
            // and mystery reveals must agree; Classic reveals nothing, and Mystery with seed 7
            // reveals Seven, Wild2 and Wild3.
            var spins = Enumerable.Range(0, 8).Select(i => SpinOnce(machine, new User() { Credits = 100 }, seed)).ToList();

            Assert.Single(spins.Select(Window).Distinct());
            Assert.Single(spins.Select(s => s.GetCreditsAwarded()).Distinct());
            Assert.All(spins, s => Assert.Equal(mysteryReveal, s.Result.MysteryReveal == null ? "" : string.Join(",", s.Result.MysteryReveal.ActualResults.Select(r => r.Name))));
        }

        [Fact]
        public void MissingPayoutsColumnIsRefused()
        {
            // Loading fails while the config reads the workbook, and the message names the missing
            // header.
            Exception error = Assert.Throws<Exception>(() => Load("MissingColumn"));
            Assert.Equal("SlotConfig does not contain a column header named StandardHit", error.Message);
        }

        [Fact]
        public void PayoutsAndLossesOverAHundredPercentAreRefused()
        {
            SingleLineSlotConfig config = Load("Over100");

            // The Over100 workbook loads without error. The refusal comes only when a machine is
            // built from it.
            Exception error = Assert.Throws<Exception>(() => new SingleLineSlotMachine(config));
            Assert.Equal("Payouts and losses exceed 100%", error.Message);
        }

        [Fact]
        public void NearHitLossReportsTheReelThatWouldHaveHit()
        {
            SingleLineSlotMachine machine = new SingleLineSlotMachine(Load("Classic"));

            // Seed 137 loses. The hint points at reel 1, moving downward, for the Seven payout.
            Spin spin = SpinOnce(machine, new User() { Credits = 1000 }, 137);

            Assert.Empty(spin.Result.Winnings);
            NearHitHint nearHit = spin.Result.HypeHint.NearHit;
            Assert.Equal("Seven", nearHit.Payout.Symbol.Name);
            Assert.Equal(1, nearHit.ReelIndex);
            Assert.True(nearHit.Downward);
            // Reel 1 shows a blank on the line with the wild just above it.
            Assert.Equal("Wild,Blank,Bonus", string.Join(",", spin.Result.MachineSymbols[1].Select(s => s.Name)));
        }

        [Fact]
        public void RtpUpRetryCostsTheBetAndGrantsExperienceOnce()
        {
            SingleLineSlotMachine machine = new SingleLineSlotMachine(Load("Classic"));
            User user = new User() { Credits = 1000, BetAmount = 10 };
            user.Level.ExpSpinMultiplier = 1;

            // With one RTP-up retry the spin still charges the bet once, grants 10 experience at
            // multiplier 1, and leaves the retry counter at 0.
            Spin spin = machine.Spin(10, user, new SpinOptions() { PRNG = new LCG(2), RTPUpRetry = 1 });

            Assert.Equal(1000 - 10 + spin.GetCreditsAwarded(), user.Credits);
            Assert.Equal(10, user.Exp);
            Assert.Equal(0, user.GetResource(SpinOptions.RTP_UP_COUNT_KEY).Count);
        }
        [Fact]
        public void ProgressiveJackpotPaysTheMachinesPotScaledByTheBet()
        {
            ProgressiveJackpotConfig jackpot = new ProgressiveJackpotConfig() { Id = "Classic", MinBet = 10, GrandJackpotCap = 100000, GrandWinChance = 1, EnableScale = true };
            // The jackpot config goes into the shared GameConfig.Instance under the machine's
            // name, and the finally block removes it so later tests do not find it there.
            GameConfig.Instance.ProgressiveJackpotConfigs["Classic"] = jackpot;
            try
            {
                SingleLineSlotMachine machine = new SingleLineSlotMachine(Load("Classic"));
                User user = new User() { Credits = 1000, BetAmount = 20 };
                user.Jackpots["Classic"] = new System.Collections.Generic.Dictionary<string, User.JackpotData>() { { "GrandJackpot", new User.JackpotData() { Value = 5000 } } };

                // At bet 20 against a minimum of 10 with scaling on, the 5000 pot pays twice over,
                // 1000 - 20 + 10000.
                Spin spin = machine.Spin(20, user, new SpinOptions() { PRNG = new LCG(2), ProgressiveJackpotEnabled = true });

                WinningProgressiveJackpot won = Assert.IsType<WinningProgressiveJackpot>(spin.Result.Winnings.Single());
                Assert.Equal("GrandJackpot", won.JackpotType);
                Assert.Equal(1000 - 20 + 5000 * 2, user.Credits);
            }
            finally
            {
                GameConfig.Instance.ProgressiveJackpotConfigs.Remove("Classic");
            }
        }
    }
}
