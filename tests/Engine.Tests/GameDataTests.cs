/*
 * Checks lobby-side data and bookkeeping: BundleConfig loaded from data/Bundle.xls and its
 * lookups, Stats flow tracking and copying, achievement completion, tournament spin recording, and
 * the lobby prize and daily wheels. Wheel data is built in code through the Wheel helper rather
 * than read from a workbook. Each test makes its own User, so no player state carries between
 * tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Engine;
using Engine.Config;
using Engine.Machine;
using Xunit;

namespace Engine.Tests
{
    public class GameDataTests
    {
        /// <summary>
        /// Each call opens a new stream that the caller must dispose. The bundle test opens it
        /// twice because FindVersionNumber reads from the start of its own stream.
        /// </summary>
        private static Stream Bundle()
        {
            return File.OpenRead(Path.Combine("data", "Bundle.xls"));
        }

        [Fact]
        public void BundleWorkbookLoadsAndItsLookupsAnswerFromIt()
        {
            BundleConfig config;
            using (Stream stream = Bundle())
            {
                config = new BundleConfig(stream);
            }

            // An unknown gift name falls back to a gift of 1000, while Welcome reads 5000 from the
            // workbook.
            Assert.Equal(1000, config.GetGift("NoSuchGift").Count);
            Assert.Equal(5000, config.GetGift("Welcome").Count);
            Assert.Equal("SaleBanner", config.GetAdPlacements(Platform.WebGL).Single().Name);
            Assert.Equal(new[] { "NetworkA", "NetworkB" }, config.GetAdPlacements(Platform.IOS).Single().Networks);
            Assert.Equal(42, config.ConfigVersion);
            Assert.Equal(7, config.LobbyCardsVersion);
            // The workbook defines lobbies 1 and 2, and lobby 2 is at version 2. The lobby type
            // reads as Ortho, not Full.
            Assert.Equal(new[] { 1, 2 }, config.Lobbies.Select(l => l.Index));
            Assert.Equal(2, config.GetLobbyConfig(2).Version);
            Assert.True(config.IsOrthoLobby());
            Assert.False(config.IsFullLobby());
            Assert.Equal("HighRoller1", config.HighRollerConfigs.Single().Id);
            Assert.Equal(2, config.VIPLoungeConfigs.Count);
            Assert.Equal(2, config.VIPLoungeConfigsHoldout.Single().UnlockTier);
            Assert.Equal(2, config.AdThrottles.Count);
            Assert.Equal(2, config.AdThrottleVariants.VariantCount);
            Assert.Equal("prng-salt", config.Experiments.Single(e => e.Type == "Split").Salt);
            Assert.Equal(1f, config.LobbyCardColors[0].RedPercent);
            // Carousel items carry variants -1 and 1 in workbook order.
            Assert.Equal(new[] { -1, 1 }, config.LobbyCarouselItems.Select(i => i.Variant));
            Assert.NotNull(config.WatchToEarnConfig);

            using (Stream stream = Bundle())
            {
                // FindVersionNumber reads the same version 42 from a fresh stream.
                Assert.Equal(42, BundleConfig.FindVersionNumber(stream));
            }
        }

        [Fact]
        public void StatsTrackFlowPerSourceAndACopyStaysApart()
        {
            Stats stats = new Stats();
            // Inflows add up per source, so spin totals 100 + 50 = 150. The featured flag follows
            // the latest inflow: false in the original, true in the copy after its own true call.
            stats.TrackInflow("spin", 100, true);
            stats.TrackInflow("spin", 50, false);
            stats.TrackInflow("bonus", 20, false);
            stats.TrackOutflow("spin", 10, false);
            stats.TrackGenericInflow("Exp", "spin", 5);

            // The copy's extra inflow and generic inflow leave the original at 150 and 5, so the
            // copy shares no tallies with it.
            Stats copy = new Stats(stats);
            copy.TrackInflow("spin", 1, true);
            copy.TrackGenericInflow("Exp", "spin", 1);

            Assert.Equal(150, stats.CreditInflow["spin"]);
            Assert.Equal(20, stats.CreditInflow["bonus"]);
            Assert.Equal(10, stats.CreditOutflow["spin"]);
            Assert.False(stats.CreditInflowStatParams["spin"].IsFeaturedMachine);
            Assert.Equal(5, stats.GenericInflow["Exp"]["spin"]);
            Assert.Equal(151, copy.CreditInflow["spin"]);
            Assert.True(copy.CreditInflowStatParams["spin"].IsFeaturedMachine);
        }

        [Fact]
        public void CompletingAnAchievementGrantsItsRewardOnceAndResetsItsCounters()
        {
            // Completing adds the 250 reward to 100 credits, giving 350, and sets the completion
            // key to 1.
            Achievement achievement = new Achievement() { Id = "Win10", Action = "Spin", Target = "Win", CreditReward = 250 };
            User user = new User() { Credits = 100 };
            user.SetResource(Achievement.GetResourceKey(AchievementAction.Spin, "Win"), 10);
            user.SetResource(Achievement.GetResourceKey(AchievementAction.Spin, "Lose"), 4);

            achievement.Complete(user);

            Assert.Equal(350, user.Credits);
            Assert.Equal(1, user.GetResource(achievement.GetCompletionKey()).Count);
            // The Spin counters are expected to sit under HRSpinWin and HRSpinLose. Both reset to
            // 0, including the Lose counter that is not the achievement's target.
            Assert.Equal(0, user.GetResource("HRSpinWin").Count);
            Assert.Equal(0, user.GetResource("HRSpinLose").Count);
        }

        [Fact]
        public void SpinsCountInTheRunningTournamentOnly()
        {
            User user = new User();
            // Classic started a minute ago and runs an hour, so it is live; Old started two hours
            // ago with a one-hour run, so it has expired.
            user.Tournaments.Tournaments["Classic"] = new Tournament() { StartTime = DateTime.Now.AddMinutes(-1), Duration = TimeSpan.FromHours(1) };
            user.Tournaments.Tournaments["Old"] = new Tournament() { StartTime = DateTime.Now.AddHours(-2), Duration = TimeSpan.FromHours(1) };

            foreach (string name in new[] { "Classic", "Old", "Missing" })
            {
                // Missing has no entry, so the first check fails and the start and expiry checks
                // are never reached for it.
                if (user.HasTournamentForMachine(name) && user.HasTournamantStarted(name) && !user.HasTournamantExpired(name))
                {
                    user.RecordSpin(name, 10, 40, false);
                    user.RecordSpin(name, 10, 0, false);
                }
            }

            Tournament running = user.Tournaments.Tournaments["Classic"];
            // Two bets of 10 winning 40 and then 0 give a score of 40, a total bet of 20 and two
            // spins, and each recording point ends at the running score.
            Assert.Equal(40, running.UserCurrentScore);
            Assert.Equal(20, running.UserTotalBet);
            Assert.Equal(2, running.UserSpinCount);
            Assert.Equal(new[] { 40.0, 40 }, running.UserRecording.Select(p => p.EndScore));
            Assert.Equal(0, user.Tournaments.Tournaments["Old"].UserSpinCount);
        }

        private static LobbyWheelMachine Wheel(User user, bool daily, params WheelRewardType[] rewards)
        {
            // Every given reward type gets chance 1. One payout level maps SmallCredit to 1000,
            // and a single Pyramid bundle sits in lobby 1; daily chooses the daily-bonus subclass.
            List<WheelReward> slices = rewards.Select(r => new WheelReward() { RewardType = r, Chance = 1 }).ToList();
            List<WheelRewardPayout> payouts = new List<WheelRewardPayout>()
            {
                new WheelRewardPayout() { Level = 1, RewardMap = new Dictionary<WheelRewardType, double>() { { WheelRewardType.SmallCredit, 1000 } } }
            };
            List<BundleDescription> bundles = new List<BundleDescription>() { new BundleDescription() { Name = "Pyramid", Lobby = 1 } };
            return daily ? new LobbyDailyBonusWheelMachine(slices, payouts, bundles, user) : new LobbyWheelMachine(slices, payouts, bundles, user);
        }

        [Fact]
        public void DailyWheelWaitsItsDurationBetweenSpins()
        {
            // Last collection was 61 minutes ago against a 60-minute wait, so one spin is due.
            // After it pays 1000, CanSpin refuses and Spin returns null.
            User user = new User() { Credits = 0, DailyBonusMinuteDuration = 60, LastCollection = DateTime.Now.AddMinutes(-61) };
            LobbyWheelMachine wheel = Wheel(user, true, WheelRewardType.SmallCredit);

            LobbyWheelResult result = wheel.Spin();

            Assert.Equal(1000, result.CreditGain);
            Assert.Equal(1000, user.Credits);
            Assert.False(wheel.CanSpin());
            Assert.Null(wheel.Spin());
        }

        [Fact]
        public void PrizeWheelBonusGameUnlocksAMachineOrPaysCreditsWhenATierIsMissing()
        {
            User user = new User() { Credits = 0 };
            // Forty prize-wheel spins are stored under SpinAmountKey, and every slice is a bonus
            // game.
            user.SetResource(LobbyWheelMachine.SpinAmountKey, 40);
            LobbyWheelMachine wheel = Wheel(user, false, WheelRewardType.BonusGame);

            for (int i = 0; i < 40; i++)
            {
                wheel.Spin();
            }

            // The first bonus game unlocks Pyramid as 1 Pyramid_XP; the other 39 pay 20000 each,
            // 780000 in all, and the spins are then used up.
            Assert.Equal(1, user.GetResource("Pyramid_XP").Count);
            Assert.Equal(39 * 20000, user.Credits);
            Assert.False(wheel.CanSpin());

            // With no machine in the first tier there is none to award, and credits are paid.
            wheel.Bundles.Single().Lobby = 2;
            // One more spin with tier 1 now empty pays 20000, bringing credits to 800000.
            user.SetResource(LobbyWheelMachine.SpinAmountKey, 1);
            wheel.Spin();
            Assert.Equal(40 * 20000, user.Credits);
        }
    }
}
