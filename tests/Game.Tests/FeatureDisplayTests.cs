/*
 * Display tests that run whole machine scenes frame by frame and check that what the views show
 * agrees with the engine's SpinResult. Open builds a seeded scene in turbo mode and runs
 * MachineScreenTests.FinishChallenges. SpinUntil presses spin, steps the scene until the root is
 * idle while a callback samples the views each frame, and repeats until a predicate holds on the
 * last result. Other tests press and run until idle in their own loops, keying on a feature's
 * state. The expected values depend on each seed and machine, so changing either changes which
 * spin shows the feature.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Engine;
using Engine.Config;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class FeatureDisplayTests
    {
        private static Scene Open(uint seed, string machine = "Classic")
        {
            Scene scene = Scene.Build("data", Path.Combine(Path.GetTempPath(), "slot-tests-" + Path.GetRandomFileName()), machine, seed);
            scene.Root.TurboMode = true;
            MachineScreenTests.FinishChallenges();
            return scene;
        }

        private static bool HasChild(Transform parent, string namePart)
        {
            // Substring match on every transform below parent, parent included.
            return parent.GetComponentsInChildren<Transform>().Any(t => t.gameObject.name.Contains(namePart));
        }

        [Fact]
        public void ReplaySpinShakesTheReelsAndShowsTheWinInShares()
        {
            Scene scene = Open(938);
            bool shaken = false;

            // r => true stops after one spin; each frame records whether any reel's local x
            // differs from its index, the rest x the test assumes.
            SpinUntil(scene, r => true, () => shaken |= scene.Root.CurrentView.Reels.Any(r => r.transform.localPosition.x != r.ReelIndex));

            Spin spin = scene.Root.CurrentView.LastSpinResult.Spin;
            Assert.Equal(1, spin.Result.ReplayCount);
            Assert.True(shaken);
            Assert.EndsWith("ReplaySound", SlotsAudioManager.Instance.Played.Last());
            // 400 shown both on the machine UI and in the bottom win display.
            Assert.Equal(400, scene.Root.MachineUI.DisplayedWin);
            Assert.Equal("400", scene.BottomUI.WinDisplay.text);
        }

        [Fact]
        public void JackpotSpinShowsTheTiersAnimationAndPaysThePot()
        {
            Scene scene = Open(9);
            scene.Root.GetJackpotPot("MiniJackpot").Value = 1500;
            bool animationShown = false;
            string banner = null;

            SpinUntil(scene, r => true, () =>
            {
                animationShown |= HasChild(scene.Root.CurrentView.transform, "MiniJackpotWin");
                // Keeps the last info text starting with MiniJackpot, since the text changes frame
                // to frame.
                banner = scene.BottomUI.InfoText.text.StartsWith("MiniJackpot") ? scene.BottomUI.InfoText.text : banner;
            });

            WinningProgressiveJackpot jackpot = scene.Root.CurrentView.LastSpinResult.Spin.Result.Winnings.OfType<WinningProgressiveJackpot>().Single();
            Assert.True(animationShown);
            Assert.Equal(1500, jackpot.Payout.Amount);
            // "#,0" groups thousands, so the banner reads "MiniJackpot 1,500".
            Assert.Equal("MiniJackpot " + jackpot.Payout.Amount.ToString("#,0"), banner);
            // The test expects the scene to start with 5000 credits and a bet of 10.
            Assert.Equal(5000 - 10 + scene.Root.CurrentView.LastSpinResult.Spin.GetCreditsAwarded(), UserManager.Instance.User.Credits);
            Assert.True(scene.Root.GetJackpotPot("MiniJackpot").Value < 1500);
        }

        [Fact]
        public void HypeSpinTeasesTheChosenReelBeforeItStops()
        {
            Scene scene = Open(46919);
            bool teased = false;

            // Only reel index 2 is watched for the fast hype effect.
            SpinUntil(scene, r => true, () => teased |= HasChild(scene.Root.CurrentView.Reels[2].transform, "VFX_hype_fast"));

            Spin spin = scene.Root.CurrentView.LastSpinResult.Spin;
            Assert.IsType<HypeMachine>(scene.Root.CurrentView);
            Assert.Equal("Fast", spin.Result.HypeResults.HypeType);
            Assert.Equal(new[] { false, false, true }, spin.Result.HypeResults.ReelHypes);
            Assert.True(teased);
            // The views must stop at the engine's final positions, so the tease did not move a
            // stop.
            Assert.Equal(spin.Result.FinalPositions, scene.Root.CurrentView.Reels.Select(r => (int)r.Position));
        }

        [Fact]
        public void NearHitSlidesItsSevenDownOntoTheLine()
        {
            Scene scene = Open(3390);
            SimpleMachineView view = scene.Root.CurrentView;
            List<string> middles = new List<string>();

            // Records null while reel 0 spins and its middle symbol (index 1) once stopped.
            SpinUntil(scene, r => true, () => middles.Add(view.Reels[0].IsSpinning ? null : view.Reels[0].GetSymbolAtIndex(1).SymbolName));

            Spin spin = view.LastSpinResult.Spin;
            Assert.Equal(new[] { -1, 0, 0 }, spin.Result.PositionShifts);
            // The engine shifted reel 0 by -1: the view first stopped on Blank, then slid to
            // Seven; Distinct keeps first-seen order.
            Assert.Equal(new[] { "Blank", "Seven" }, middles.Where(m => m != null).Distinct());
            Assert.Equal(1000, spin.GetCreditsAwarded());
        }

        [Fact]
        public void LockedReelsHoldTheirStopsThroughTheRespinsUntilAWin()
        {
            Scene scene = Open(37, "MultiLine");
            SimpleMachineView view = scene.Root.CurrentView;
            LockedReelsFeature feature = view.Machine.GetFeature<LockedReelsFeature>();
            while (!feature.LockedReelsActive)
            {
                scene.BottomUI.SpinButton.Press();
                scene.RunUntilIdle(1);
            }
            // Stops of the two locked reels as text, compared after each respin.
            string held = view.Reels[0].Position + "," + view.Reels[1].Position;
            Assert.True(HasChild(view.Reels[0].transform, "VFX_Respin_Reel"));

            scene.BottomUI.SpinButton.Press();
            scene.Step();
            // One frame after the press, only reel 2 spins while reels 0 and 1 stay held.
            Assert.Equal(new[] { false, false, true }, view.Reels.Select(r => r.IsSpinning));
            scene.RunUntilIdle(1);
            // The lock lasts until a win, so the loop ends on a paying spin.
            while (feature.LockedReelsActive)
            {
                Assert.Equal(held, view.Reels[0].Position + "," + view.Reels[1].Position);
                scene.BottomUI.SpinButton.Press();
                scene.RunUntilIdle(1);
            }

            Assert.True(view.LastSpinResult.Spin.GetCreditsAwarded() > 0);
            Assert.False(HasChild(view.Reels[0].transform, "VFX_Respin_Reel"));
        }

        [Fact]
        public void RaceReachingItsGoalPaysThePlacesPrizeOnCollect()
        {
            Scene scene = Open(37, "MultiLine");
            SimpleMachineView view = scene.Root.CurrentView;
            RacingFeatureDialogView dialog = view.GetComponent<RacingFeatureDialogView>();
            // At most 100 spins, or until the end-goal dialog shows.
            for (int spin = 0; spin < 100 && !dialog.EndGoalReachedDialog.activeSelf; spin++)
            {
                scene.BottomUI.SpinButton.Press();
                scene.RunUntilIdle(100);
            }
            RacingFeature race = view.Machine.GetFeature<RacingFeature>();
            double credits = UserManager.Instance.User.Credits;
            Assert.True(race.GoalReached);
            Assert.True(race.GetPrize() > 0);
            Assert.Equal("You finished #" + race.ChosenContender.Placement, dialog.PlacementText.text);

            dialog.CollectButton.Press();
            // The prize is added on the collect press itself, before the scene runs on.
            Assert.Equal(credits + race.GetPrize(), UserManager.Instance.User.Credits);
            scene.RunUntilIdle(1);

            // The spin goes on after the collect; it may have awarded free spins, which then start.
            Assert.False(dialog.EndGoalReachedDialog.activeSelf);
            Assert.False(scene.Root.Queue.IsRunning);
        }

        [Fact]
        public void FlushShowsOverTheRunOfItsSymbolDownAReel()
        {
            Scene scene = Open(37, "MultiLine");
            SimpleMachineView view = scene.Root.CurrentView;
            do
            {
                scene.BottomUI.SpinButton.Press();
                scene.RunUntilIdle(1);
            } while (view.LastSpinResult.Spin.Result.FlushVFXResults.Count == 0);

            FlushSpawnDatum flush = view.FinalFlushSpawnData.Single();
            // Height 3 spans the whole three-row reel, which must show Flame throughout.
            Assert.Equal(3, flush.Height);
            Assert.All(view.Reels[flush.X].GetSymbolViews(), s => Assert.Equal("Flame", s.SymbolName));
            Assert.True(HasChild(view.Reels[flush.X].transform, "VFX_Flush_3"));
        }

        private static void SpinUntil(Scene scene, System.Func<SpinResult, bool> shows, System.Action everyFrame = null)
        {
            SimpleMachineView view = scene.Root.CurrentView;
            do
            {
                scene.BottomUI.SpinButton.Press();
                // Caps each spin at 200000 frames so a scene that never idles cannot hang the
                // test; everyFrame runs after every step.
                for (int frame = 0; frame < 200000 && !scene.Root.IsIdle; frame++)
                {
                    scene.Step();
                    everyFrame?.Invoke();
                }
            } while (!shows(view.LastSpinResult.Spin.Result));
        }

        [Fact]
        public void WildBurstPlacesItsWildsOnTheCellsTheBurstCovers()
        {
            Scene scene = Open(12, "MultiLine");
            SimpleMachineView view = scene.Root.CurrentView;
            SpinUntil(scene, r => r.DisplayMechanics.OfType<WildBurstDisplayMechanic>().Any());

            SpinResult result = view.LastSpinResult.Spin.Result;
            WildBurstDisplayMechanic burst = result.DisplayMechanics.OfType<WildBurstDisplayMechanic>().Single();
            // Each burst point covers its own cell, the cell below and the cell below-right; cells
            // off the 3x3 grid are dropped and overlaps kept once, so a point at (2,2) covers only
            // (2,2).
            List<Point> covered = burst.Points.SelectMany(p => new[] { new Point(p.X, p.Y), new Point(p.X, p.Y + 1), new Point(p.X + 1, p.Y + 1) })
                .Where(c => c.X < 3 && c.Y < 3).Distinct().ToList();
            WildBurstFeatureView bursts = view.GetComponent<WildBurstFeatureView>();
            // X*3+Y gives each grid cell its own key, such as 5 for (1,2), so both lists compare
            // regardless of order.
            Assert.Equal(covered.OrderBy(c => c.X * 3 + c.Y), bursts.WildBurstVFXPoints.OrderBy(c => c.X * 3 + c.Y));
            Assert.All(covered, c => Assert.True(result.MachineSymbols[c.X][c.Y].IsWild()));
            // Exactly one VFX_Win_wild per covered cell across all reels.
            Assert.Equal(covered.Count, view.Reels.Sum(r => r.transform.GetComponentsInChildren<Transform>().Count(t => t.gameObject.name.Contains("VFX_Win_wild"))));
        }

        [Fact]
        public void WildMultiplierShowsOnItsBannerAndMultipliesTheWildLines()
        {
            Scene scene = Open(12, "MultiLine");
            SimpleMachineView view = scene.Root.CurrentView;
            RandomWildMultiplierFeatureView banner = view.GetComponent<RandomWildMultiplierFeatureView>();
            bool shown = false;
            // shown records whether the banner was active on any frame.
            SpinUntil(scene, r => r.DisplayMechanics.OfType<RandomWildMultiplierDisplayMechanic>().Any(m => m.IsActiveInSpin), () => shown |= banner.Banner.activeSelf);

            Spin spin = view.LastSpinResult.Spin;
            int multiplier = spin.Result.DisplayMechanics.OfType<RandomWildMultiplierDisplayMechanic>().Single().Multiplier;
            Assert.True(shown);
            Assert.Equal("x" + multiplier, banner.MultiplierText.text);
            // Lines with a wild among their winning cells carry the multiplier; all others carry
            // 1.
            Assert.All(spin.Result.Winnings.OfType<WinningLine>(), w => Assert.Equal(w.GetWinningPaylineSymbols(true).Any(s => s.Symbol.IsWild()) ? multiplier : 1, w.Multiplier));
            Assert.Equal(spin.GetCreditsAwarded(), scene.Root.MachineUI.DisplayedWin);
        }

        [Fact]
        public void StickyWildsStayThroughTheFreeSpinsAndClearOnReturn()
        {
            Scene scene = Open(69, "MultiLine");
            SlotLogic logic = scene.Root.Logic;
            // Spins until the logic leaves the primary machine, which the test takes as the free
            // spins starting.
            while (logic.CurrentMachine == logic.PrimaryMachine)
            {
                scene.BottomUI.SpinButton.Press();
                scene.RunUntilIdle(1);
            }
            List<StickySymbolBuff> stuck = new List<StickySymbolBuff>();
            int mostStuck = 0;

            scene.RunUntilIdle(100, shown =>
            {
                SimpleMachineView view = shown as SimpleMachineView;
                List<StickySymbolBuff> now = UserManager.Instance.User.BuffManager.ActiveBuffs.OfType<StickySymbolBuff>().ToList();
                // Frames with no machine view, on the primary machine, or without sticky buffs are
                // skipped.
                if (view == null || view.Machine == logic.PrimaryMachine || now.Count == 0)
                {
                    return;
                }
                // Subset checks that every buff seen on the last checked frame is still active, so
                // a sticky wild never drops during the free spins.
                Assert.Subset(new HashSet<StickySymbolBuff>(now), new HashSet<StickySymbolBuff>(stuck));
                // Buff Y is flipped against the three rows: Y 0 checks row 2 of the symbols.
                Assert.All(now, b => Assert.True(view.LastSpinResult.Spin.Result.MachineSymbols[b.X][2 - b.Y].IsWild()));
                Assert.Equal(now.Count, view.GetComponent<StickyWildsFeatureView>().StickyWildInstances.Count);
                stuck = now;
                mostStuck = now.Count;
            });

            // At least one sticky wild must have shown; back on the primary machine, all sticky
            // buffs must be gone.
            Assert.True(mostStuck > 0);
            Assert.Same(logic.PrimaryMachine, logic.CurrentMachine);
            Assert.Empty(UserManager.Instance.User.BuffManager.ActiveBuffs.OfType<StickySymbolBuff>());
        }
    }
}
