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
            return parent.GetComponentsInChildren<Transform>().Any(t => t.gameObject.name.Contains(namePart));
        }

        [Fact]
        public void ReplaySpinShakesTheReelsAndShowsTheWinInShares()
        {
            Scene scene = Open(938);
            bool shaken = false;

            scene.BottomUI.SpinButton.Press();
            for (int frame = 0; frame < 200000 && !scene.Root.IsIdle; frame++)
            {
                scene.Step();
                shaken |= scene.Root.CurrentView.Reels.Any(r => r.transform.localPosition.x != r.ReelIndex);
            }

            Spin spin = scene.Root.CurrentView.LastSpinResult.Spin;
            Assert.Equal(1, spin.Result.ReplayCount);
            Assert.True(shaken);
            Assert.EndsWith("ReplaySound", SlotsAudioManager.Instance.Played.Last());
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

            scene.BottomUI.SpinButton.Press();
            for (int frame = 0; frame < 200000 && !scene.Root.IsIdle; frame++)
            {
                scene.Step();
                animationShown |= HasChild(scene.Root.CurrentView.transform, "MiniJackpotWin");
                banner = scene.BottomUI.InfoText.text.StartsWith("MiniJackpot") ? scene.BottomUI.InfoText.text : banner;
            }

            WinningProgressiveJackpot jackpot = scene.Root.CurrentView.LastSpinResult.Spin.Result.Winnings.OfType<WinningProgressiveJackpot>().Single();
            Assert.True(animationShown);
            Assert.Equal(1500, jackpot.Payout.Amount);
            Assert.Equal("MiniJackpot " + jackpot.Payout.Amount.ToString("#,0"), banner);
            Assert.Equal(5000 - 10 + scene.Root.CurrentView.LastSpinResult.Spin.GetCreditsAwarded(), UserManager.Instance.User.Credits);
            Assert.True(scene.Root.GetJackpotPot("MiniJackpot").Value < 1500);
        }

        [Fact]
        public void HypeSpinTeasesTheChosenReelBeforeItStops()
        {
            Scene scene = Open(46919);
            bool teased = false;

            scene.BottomUI.SpinButton.Press();
            for (int frame = 0; frame < 200000 && !scene.Root.IsIdle; frame++)
            {
                scene.Step();
                teased |= HasChild(scene.Root.CurrentView.Reels[2].transform, "VFX_hype_fast");
            }

            Spin spin = scene.Root.CurrentView.LastSpinResult.Spin;
            Assert.IsType<HypeMachine>(scene.Root.CurrentView);
            Assert.Equal("Fast", spin.Result.HypeResults.HypeType);
            Assert.Equal(new[] { false, false, true }, spin.Result.HypeResults.ReelHypes);
            Assert.True(teased);
            Assert.Equal(spin.Result.FinalPositions, scene.Root.CurrentView.Reels.Select(r => (int)r.Position));
        }

        [Fact]
        public void LockedReelsTriggerKeepsItsReelStillOnTheNextSpin()
        {
            List<Symbol> symbols = new[] { "A", "B", "C" }.Select(n => new Symbol() { Name = n, Type = "Normal", ArtAsset = "symbol_" + n }).ToList();
            SlotConfig config = new SlotConfig() { Name = "Locked", BetResource = "Credits", ReelCount = 3, VisibleSymbolsPerReel = 1, MinBet = 10, BigWinThreshold = 9 };
            config.SymbolVariants.ConfigData.Add(symbols);
            WeightedMachineLayout layout = new WeightedMachineLayout();
            for (int reel = 0; reel < 3; reel++)
            {
                WeightedReelLayout strip = new WeightedReelLayout();
                strip.AddRange(new[] { 0, 1, 2, 1, 2 }.Select(i => new WeightedSymbol() { Symbol = symbols[i] }));
                layout.Add(strip);
            }
            config.LayoutVariants.ConfigData.Add(layout);
            Payline line = new Payline(0, 3, 1);
            line.Mask.ForEach(reel => reel[0] = true);
            config.PaylineVariants.ConfigData.Add(new List<Payline>() { line });
            config.Payouts = new List<Payout>() { new LinePayout() { Symbol = symbols[0], Count = 3, Amount = 5, RewardType = "Credits", Type = "Line" } };
            config.LockedReelsConfigs = new List<LockedReelsConfig>()
            {
                new LockedReelsConfig() { Type = "Line", TriggerSymbolNames = new[] { "A", "*", "*" }, Count = 1, ReelsToLock = new List<int>() { 1, 0, 0 }, EndCondition = "UntilWin" }
            };
            ConfigManager.Instance.DataFolder = "data";
            ConfigManager.Instance.Configs["Locked"] = config;
            Scene scene = Scene.Build("data", Path.Combine(Path.GetTempPath(), "slot-tests-" + Path.GetRandomFileName()), "Locked", 7);
            scene.Root.TurboMode = true;
            MachineScreenTests.FinishChallenges();

            SimpleMachineView view = scene.Root.CurrentView;
            LockedReelsFeature feature = view.Machine.GetFeature<LockedReelsFeature>();
            while (!feature.LockedReelsActive)
            {
                scene.BottomUI.SpinButton.Press();
                scene.RunUntilIdle(1);
            }
            int lockedStop = (int)view.Reels[0].Position;
            scene.BottomUI.SpinButton.Press();
            scene.Step();
            Assert.False(view.Reels[0].IsSpinning);
            Assert.True(view.Reels[1].IsSpinning);
            scene.RunUntilIdle(1);

            Assert.NotNull(view.GetComponent<LockedReelsFeatureView>());
            Assert.Equal(0, lockedStop);
            Assert.Equal(0, (int)view.Reels[0].Position);
            Assert.Equal("A", view.Reels[0].GetSymbolAtIndex(0).SymbolName);
        }

        [Fact]
        public void WildBurstPlacesItsWildsOnTheCellsTheBurstCovers()
        {
            Scene scene = Open(1);
            SimpleMachineView view = scene.Root.CurrentView;
            WildBurstFeatureView bursts = view.gameObject.AddComponent<WildBurstFeatureView>();
            bursts.BurstTransition = scene.Root.FindTransition("CardTransition");
            scene.BottomUI.SpinButton.Press();
            scene.RunUntilIdle(1);
            WildBurstShape shape = new WildBurstShape() { Width = 2, Height = 2, Grid = new bool[,] { { true, false }, { true, true } } };
            WildBurstDisplayMechanic burst = new WildBurstDisplayMechanic() { Points = new List<Point>() { new Point(1, 1), new Point(2, 0) }, WildSymbol = view.Machine.Config.Symbols.First(s => s.IsWild()), Shape = shape };

            scene.Root.Queue.Enqueue(new ShowWildBurstOperation(view, burst));
            scene.RunUntilIdle(1);

            // From (1, 1) the shape covers (1, 1), (2, 1) and (2, 2); from (2, 0) it covers (2, 0)
            // and (2, 1) again, which is shown once; cells past the last reel are dropped.
            Assert.Equal(new[] { "1,1", "2,1", "2,2", "2,0" }, bursts.WildBurstVFXPoints.Select(p => p.X + "," + p.Y));
            Assert.Equal(4, view.Reels.Sum(r => r.transform.GetComponentsInChildren<Transform>().Count(t => t.gameObject.name.Contains("VFX_Win_wild"))));
        }
    }
}
