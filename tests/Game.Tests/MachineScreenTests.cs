/*
 * Drives a built slot scene through its bottom-bar buttons and checks what the reels, displays and
 * the shared user record show after spins, bet changes, a level-up, quick stop, auto-spin, free
 * spins, a bonus wheel and first-day seed choice. Open builds each scene in a fresh temp save
 * folder with a fixed seed, so results repeat, turns on turbo and marks every challenge done.
 * Tests then press buttons and pump frames with Step or RunUntilIdle before asserting. State lives
 * in singletons such as UserManager.Instance, ChallengeManager.Instance and UnityLoop, which is
 * why the assembly turns test parallelization off.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Engine;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public class MachineScreenTests
    {
        /// <summary>
        /// The seed goes straight to Scene.Build, so a given seed always replays the same spins.
        /// </summary>
        private static Scene Open(uint seed, string machine = "Classic")
        {
            // A random folder name keeps any earlier run's save out of this scene.
            string save = Path.Combine(Path.GetTempPath(), "slot-tests-" + Path.GetRandomFileName());
            Scene scene = Scene.Build("data", save, machine, seed);
            // Turbo shortens the reel stops, which wait on the wall clock.
            scene.Root.TurboMode = true;
            // This runs after Scene.Build, so it marks whatever user UserManager holds once the
            // scene exists.
            FinishChallenges();
            return scene;
        }

        /// <summary>
        /// A player who has done the timed challenges and today's daily ones, so that no challenge
        /// dialog waits on a spin.
        /// </summary>
        public static void FinishChallenges()
        {
            // Each challenge gets the user's record fetched or created, then flagged redeemed.
            foreach (Challenge challenge in ChallengeManager.Instance.GetChallenges())
            {
                ChallengeManager.Instance.FetchOrCreateUserData(UserManager.Instance.User, challenge).Redeemed = true;
            }
            // The flag name carries the local date as yyyyMMdd, so it only covers the day the run
            // happens on.
            UserManager.Instance.User.SetFlag("DailyChallengesDone_" + System.DateTime.Now.ToString("yyyyMMdd"));
        }

        /// <summary>
        /// Turns the shown reels into one string: symbol names within a reel joined by commas,
        /// reels joined by bars. For example, reels showing A,B and C,D give "A,B|C,D".
        /// </summary>
        private static string Window(SimpleMachineView view)
        {
            return string.Join("|", view.Reels.Select(r => string.Join(",", r.GetSymbolViews().Select(s => s.SymbolName))));
        }

        [Fact]
        public void SpinShowsTheEnginesStopsWinAndCredits()
        {
            Scene scene = Open(938);

            scene.BottomUI.SpinButton.Press();
            scene.RunUntilIdle(1);

            Spin spin = scene.Root.CurrentView.LastSpinResult.Spin;
            // Builds the same string from the engine's MachineSymbols, so the view must show
            // exactly the stops the engine drew.
            Assert.Equal(string.Join("|", spin.Result.MachineSymbols.Select(r => string.Join(",", r.Select(s => s.Name)))), Window(scene.Root.CurrentView));
            Assert.Equal(400, spin.GetCreditsAwarded());
            Assert.Equal("400", scene.BottomUI.WinDisplay.text);
            // Credits start at 5000, lose the 10 bet and gain the 400 win: 5390.
            Assert.Equal(5000 - 10 + 400, UserManager.Instance.User.Credits);
            // UnityLoop.Exceptions must stay empty for all frames of the spin.
            Assert.Empty(UnityLoop.Exceptions);
        }

        [Fact]
        public void BetButtonsStepThroughTheValidBetsAndStopAtTheEnds()
        {
            Scene scene = Open(1);
            List<string> shown = new List<string>();

            // Pressing minus at the lowest bet leaves 10. Four pluses then give 20, 50, 100, and
            // 100 again at the top. A last minus gives 50, which also lands in User.BetAmount.
            scene.BottomUI.BetSubtractButton.Press();
            shown.Add(scene.BottomUI.BetDisplay.text);
            for (int i = 0; i < 4; i++)
            {
                scene.BottomUI.BetAddButton.Press();
                shown.Add(scene.BottomUI.BetDisplay.text);
            }
            scene.BottomUI.BetSubtractButton.Press();
            shown.Add(scene.BottomUI.BetDisplay.text);

            Assert.Equal(new[] { "10", "20", "50", "100", "100", "50" }, shown);
            Assert.Equal(50, UserManager.Instance.User.BetAmount);
        }

        [Fact]
        public void ExpReachingRequiredExpMovesThePlayerToTheNextLevelsBets()
        {
            Scene scene = Open(2);
            // Exp is set so that the exp from one spin reaches the level-up.
            UserManager.Instance.User.Exp = 995;

            scene.BottomUI.SpinButton.Press();
            scene.RunUntilIdle(1);

            Assert.Equal(2, UserManager.Instance.User.Level.LevelNum);
            // The top valid bet grows from 100 at level 1 to 200 at level 2.
            Assert.Equal(200, scene.Root.Logic.GetValidBets().Last().BetAmount);
        }

        [Fact]
        public void SecondPressQuickStopsTheReels()
        {
            Scene scene = Open(2);

            scene.BottomUI.SpinButton.Press();
            for (int i = 0; i < 5; i++)
            {
                // After five frames the last reel must still be turning, so the second press lands
                // mid-spin.
                scene.Step();
            }
            Assert.True(scene.Root.CurrentView.Reels.Last().IsSpinning);

            scene.BottomUI.SpinButton.Press();
            for (int i = 0; i < 5; i++)
            {
                scene.Step();
            }

            Assert.All(scene.Root.CurrentView.Reels, r => Assert.False(r.IsSpinning));
        }

        [Fact]
        public void AutoSpinKeepsSpinningUntilItIsStopped()
        {
            Scene scene = Open(3);

            // The first checkbox press turns auto-spin on. RunUntilIdle hits its cap of 3 spins
            // without the root going idle.
            scene.BottomUI.AutoSpinCheckbox.Press();
            Assert.Equal(3, scene.RunUntilIdle(3));
            Assert.True(scene.UI.IsAutoSpinning);
            Assert.False(scene.Root.IsIdle);

            // A second press turns it off. The first run lets the spin in flight finish, and the
            // credits then stay put across a further run, so no new spin starts.
            scene.BottomUI.AutoSpinCheckbox.Press();
            scene.RunUntilIdle(10);
            double credits = UserManager.Instance.User.Credits;
            scene.RunUntilIdle(10);

            Assert.False(scene.UI.IsAutoSpinning);
            Assert.True(scene.Root.IsIdle);
            Assert.Equal(credits, UserManager.Instance.User.Credits);
        }

        [Fact]
        public void FreeSpinsAwardSwitchesMachinesAndComesBackWhenSpent()
        {
            Scene scene = Open(238);
            List<string> machines = new List<string>();

            scene.BottomUI.SpinButton.Press();
            // The callback records the view name each time it is called.
            int spins = scene.RunUntilIdle(20, view => machines.Add(view.name));

            // The trigger and the last free spin end on the next machine.
            Assert.Equal(6, spins);
            Assert.Equal(new[] { "Classic", "ClassicFreeSpins", "ClassicFreeSpins", "ClassicFreeSpins", "ClassicFreeSpins", "ClassicFreeSpins", "ClassicFreeSpins", "Classic" }, machines);
            Assert.Equal(0, UserManager.Instance.User.GetResource("FreeSpin").Count);
            // Only the triggering spin is paid: 5000 - 10 = 4990, plus the total win the machine
            // UI shows.
            Assert.Equal(4990 + scene.Root.MachineUI.DisplayedWin, UserManager.Instance.User.Credits);
            // The info text is back to the base machine's line.
            Assert.Equal("LINE UP 3 TO WIN", scene.BottomUI.InfoText.text);
        }

        [Fact]
        public void BonusGameAwardPlaysItsRoundAndComesBackWithItsWinnings()
        {
            Scene scene = Open(38, "MultiLine");
            List<string> machines = new List<string>();
            double won = 0;

            scene.BottomUI.SpinButton.Press();
            scene.RunUntilIdle(10, view =>
            {
                machines.Add(view.name);
                BonusMachineView bonus = view as BonusMachineView;
                // Only a BonusMachineView that has a spin result adds anything: the sum of its
                // Credits entries in Won.
                won += bonus == null || bonus.LastSpinResult == null ? 0 : bonus.Won.Where(r => r.Name == "Credits").Sum(r => r.Count);
            });

            Assert.Equal(new[] { "MultiLine", "MegaWheel", "MegaWheel", "MegaWheel", "MegaWheel", "MultiLine" }, machines);
            Assert.True(won > 0);
            // Final credits are 4990 after the paid bet, plus the current view's last spin award,
            // plus everything the wheel paid.
            Assert.Equal(4990 + scene.Root.CurrentView.LastSpinResult.Spin.GetCreditsAwarded() + won, UserManager.Instance.User.Credits);
            Assert.Equal(0, UserManager.Instance.User.GetResource("MegaWheelSpins").Count);
            Assert.Same(scene.Root.Logic.PrimaryMachine, scene.Root.Logic.CurrentMachine);
        }

        [Fact]
        public void FirstDaySeedsStartOverOnceEveryOneIsUsed()
        {
            // A null seed leaves the logic to choose a first-day seed itself.
            Scene scene = Scene.Build("data", Path.Combine(Path.GetTempPath(), "slot-tests-" + Path.GetRandomFileName()), "Classic", null);
            User user = UserManager.Instance.User;
            uint[] seeds = { 1234567, 7654321, 42424242 };
            // Every candidate seed is marked used, with the first-day spin count at 150.
            user.UsedFTUESeeds = seeds.ToList();
            user.SetResource("FTUESpinCount", 150);

            // The spin runs on a worker task, so a seed search that never ends fails the 5 s Wait
            // instead of hanging the run.
            Task spin = Task.Run(() => scene.Root.Logic.Spin());

            Assert.True(spin.Wait(5000), "the spin never found a seed");
            // Afterwards the used list holds just one seed, taken from the three, so the list
            // started over.
            Assert.Contains(user.UsedFTUESeeds.Single(), seeds);
            // The chosen seed is also stored as the count of the FTUESeed_Classic resource.
            Assert.Equal(user.UsedFTUESeeds.Single(), user.GetResource("FTUESeed_Classic").Count);
        }
    }
}
