/*
 * Game-level tests that build a full Scene from the data folder with a new temporary folder, a
 * machine and a seed. They press the spin button and run the scene until idle, then check what
 * follows a spin: challenge progress, mission rewards and failures, low-credit offers and resource
 * grants. State is read through shared singletons such as UserManager, MissionManager and
 * ConfigManager, so a change made to one of them stays for later tests unless it is put back.
 * Expected values rely on the seed fixing each spin's outcome.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Engine;
using Xunit;

namespace Game.Tests
{
    public class AfterSpinTests : IDisposable
    {
        /// <summary>
        /// xUnit disposes the test class after each test, so the DailyChallenges experiment on the
        /// shared ConfigManager is set back to 1 after tests that switch it off.
        /// </summary>
        public void Dispose()
        {
            ConfigManager.Instance.Data.Experiments["DailyChallenges"] = 1;
        }

        private static Scene Open(uint seed, string mission = null)
        {
            // A random file name under the temp path gives each scene its own folder, so nothing
            // written by one test is read by the next.
            Scene scene = Scene.Build("data", Path.Combine(Path.GetTempPath(), "slot-tests-" + Path.GetRandomFileName()), "Classic", seed, mission);
            scene.Root.TurboMode = true;
            return scene;
        }

        private static void Spin(Scene scene)
        {
            scene.BottomUI.SpinButton.Press();
            scene.RunUntilIdle(1);
        }

        private static DialogView Dialog(Scene scene)
        {
            // Null when no dialog is open; SingleOrDefault throws if several are open, so the test
            // fails rather than reading the wrong one.
            return scene.UI.DialogManager.GetCurrentDialogs().SingleOrDefault();
        }

        [Fact]
        public void SpinsMoveTheChallengeBarAndACompletingSpinOpensItsDialog()
        {
            // The timed challenge shows while the daily challenges are off.
            ConfigManager.Instance.Data.Experiments["DailyChallenges"] = 0;
            Scene scene = Open(7);
            // With this flag set, the test expects the first spin to open no dialog.
            UserManager.Instance.User.SetFlag("ChallengeDialogSeen_SpinStarter");

            Spin(scene);
            // Each spin moves the bar by 20%, so four more spins complete it.
            Assert.Equal("20%", scene.BottomUI.ChallengeProgressPercent.text);
            Assert.Null(Dialog(scene));
            for (int i = 0; i < 4; i++)
            {
                Spin(scene);
            }

            Assert.Equal("100%", scene.BottomUI.ChallengeProgressPercent.text);
            Assert.Equal("Challenge complete", Dialog(scene).Title);
            double credits = UserManager.Instance.User.Credits;
            Assert.True(scene.PressDialogButton("collect"));
            scene.RunUntilIdle(1);
            // Collecting the finished challenge adds 500 credits and makes BigWinner the active
            // challenge.
            Assert.Equal(credits + 500, UserManager.Instance.User.Credits);
            Assert.Equal("BigWinner", ChallengeManager.Instance.ActiveChallenge.Key);
        }

        [Fact]
        public void ChallengeBarWithoutAGlowSpriteStillMoves()
        {
            ConfigManager.Instance.Data.Experiments["DailyChallenges"] = 0;
            Scene scene = Open(7);
            UserManager.Instance.User.SetFlag("ChallengeDialogSeen_SpinStarter");
            // Removing the glow checks that the bar still updates without that sprite.
            scene.BottomUI.ChallengeProgressGlow = null;

            Spin(scene);

            // Exceptions raised during frames are gathered in UnityLoop.Exceptions instead of
            // stopping the run, so the test checks that list.
            Assert.Empty(UnityEngine.UnityLoop.Exceptions);
            // At 20% the progress sprite is 40 wide.
            Assert.Equal(40, scene.BottomUI.ChallengeProgressSprite.dimensions.x);
            Assert.Equal("20%", scene.BottomUI.ChallengeProgressPercent.text);
        }

        [Fact]
        public void CollectSymbolsMissionCompletesOnceItsSymbolsAreCollected()
        {
            Scene scene = Open(7, "CollectSevens");
            MachineScreenTests.FinishChallenges();
            MissionData data = MissionManager.Instance.GetMissionData(UserManager.Instance.User, MissionManager.Instance.ActiveMission);

            double before = 0;
            // Credits are read before each spin, so after the loop before holds the balance just
            // ahead of the spin that completed the mission.
            while (MissionManager.Instance.ActiveMission != null)
            {
                before = UserManager.Instance.User.Credits;
                Spin(scene);
            }

            // The last spin paid its win and the mission's 1,500.
            Assert.True(data.Collected >= 6);
            Assert.True(data.Completed);
            // Before, less the bet of 10, plus that spin's win, plus the 1,500 reward.
            Assert.Equal(before - 10 + scene.Root.CurrentView.LastSpinResult.Spin.GetCreditsAwarded() + 1500, UserManager.Instance.User.Credits);
            Assert.Equal("MISSION COMPLETE!", scene.BottomUI.InfoText.text);
        }

        [Fact]
        public void BreakChainsMissionBreaksTheChainsOfTheWinningCellsAndCompletes()
        {
            Scene scene = Open(8, "BreakTheChains");
            MachineScreenTests.FinishChallenges();
            MissionData data = MissionManager.Instance.GetMissionData(UserManager.Instance.User, MissionManager.Instance.ActiveMission);

            double before = 0;
            // At most 40 spins, so a mission that never completes fails the final asserts instead
            // of looping forever.
            for (int spins = 0; spins < 40 && MissionManager.Instance.ActiveMission != null; spins++)
            {
                before = UserManager.Instance.User.Credits;
                Spin(scene);
                SpinResult result = scene.Root.CurrentView.LastSpinResult.Spin.Result;
                // Cells of every winning payline; each chain a spin breaks must be one of them.
                List<SymbolWithPosition> won = result.Winnings.OfType<WinningLine>().SelectMany(w => w.GetWinningPaylineSymbols(true)).ToList();
                Assert.All(result.DisplayMechanics.OfType<ChainsDisplayMechanic>().SelectMany(m => m.ChainsToBreak), c => Assert.Contains(won, w => w.x == c.x && w.y == c.y));
            }

            Assert.True(data.Completed);
            Assert.Equal(0, data.ChainLayout.CurrentChainCount);
            // Same balance check as the mission above, with a 2,000 reward.
            Assert.Equal(before - 10 + scene.Root.CurrentView.LastSpinResult.Spin.GetCreditsAwarded() + 2000, UserManager.Instance.User.Credits);
        }

        [Fact]
        public void FreeMaxBetMissionPlaysTheHighestBetForFreeAndGivesTheBetBack()
        {
            Scene scene = Open(7, "MaxBetRush");
            MachineScreenTests.FinishChallenges();
            // Five credits is far below the mission's bet of 100, so any charged bet would show in
            // the final balance.
            UserManager.Instance.User.Credits = 5;
            Assert.Equal("100", scene.BottomUI.BetDisplay.text);

            double won = 0;
            while (MissionManager.Instance.ActiveMission != null)
            {
                Spin(scene);
                Spin spin = scene.Root.CurrentView.LastSpinResult.Spin;
                Assert.Equal(100, spin.BetAmount);
                won += spin.GetCreditsAwarded();
                // The low credits open an offer.
                if (scene.PressDialogButton("close"))
                {
                    scene.RunUntilIdle(1);
                }
            }

            // The balance ends at 5 plus the wins alone, so no bet was charged; afterwards the bet
            // and its display fall back to 10.
            Assert.Equal(5 + won, UserManager.Instance.User.Credits);
            Assert.Equal(10, UserManager.Instance.User.BetAmount);
            Assert.Equal("10", scene.BottomUI.BetDisplay.text);
        }

        [Theory]
        [InlineData("spend")]
        [InlineData("no")]
        public void FailedMissionGoesOnOnlyWhenExtendedWithEnergy(string answer)
        {
            Scene scene = Open(2, "WinningCherries");
            MachineScreenTests.FinishChallenges();
            MissionData data = MissionManager.Instance.GetMissionData(UserManager.Instance.User, MissionManager.Instance.ActiveMission);
            // With nine spins already counted, the next spin is expected to fail the mission and
            // open the energy offer.
            data.SpinsCompleted = 9;

            Spin(scene);
            SpendEnergyDialog offer = Assert.IsType<SpendEnergyDialog>(Dialog(scene));
            Assert.Equal(5, offer.EnergyCost);
            Assert.True(scene.PressDialogButton(answer));
            scene.RunUntilIdle(1);

            if (answer == "spend")
            {
                // Spending pays the cost of 5 out of 20 energy, leaving 15.
                Assert.Equal(15, UserManager.Instance.User.GetResource("Energy").Count);
                Assert.Equal("WinningCherries", MissionManager.Instance.ActiveMission.Name);
                // The mission goes on with its spin count set back to 7, and the next extension is
                // expected to cost 10.
                Assert.Equal(7, data.SpinsCompleted);
                Assert.False(data.Failed);
                Assert.Equal(10, MissionUtil.CurrentEnergyCost);
            }
            else
            {
                // Declining keeps all 20 energy and ends the mission as failed.
                Assert.Equal(20, UserManager.Instance.User.GetResource("Energy").Count);
                Assert.Null(MissionManager.Instance.ActiveMission);
                Assert.Equal("MISSION FAILED", scene.BottomUI.InfoText.text);
            }
        }

        [Fact]
        public void LowCreditsOpenTheOfferWhoseBuyButtonGrantsNothing()
        {
            Scene scene = Open(2);
            MachineScreenTests.FinishChallenges();
            // 1005 less the bet of 10 leaves 995, which the test expects to open the low-credit
            // offer.
            UserManager.Instance.User.Credits = 1005;

            Spin(scene);

            SpecialOfferDialog offer = Assert.IsType<SpecialOfferDialog>(Dialog(scene));
            Assert.NotNull(offer.Image);
            Assert.Contains("Your starter pack is waiting", IncentiveManager.Instance.ScheduledNotifications);
            // Buy reports a failed purchase and leaves the credits at 995 and the payer status
            // off.
            Assert.True(scene.PressDialogButton("buy"));
            Assert.Equal(995, UserManager.Instance.User.Credits);
            Assert.Equal("The purchase did not go through.", offer.Text);
            Assert.False(UserManager.Instance.User.Stats.PayerStatus);
        }

        [Fact]
        public void SpinGrantsRocketCardsByItsBet()
        {
            Scene scene = Open(2);
            MachineScreenTests.FinishChallenges();
            // Raises the bet one step; the test expects that bet to grant 2 rocket cards.
            scene.BottomUI.BetAddButton.Press();

            Spin(scene);

            Assert.Equal(2, UserManager.Instance.User.GetResource("RocketCards").Count);
        }
    }
}
