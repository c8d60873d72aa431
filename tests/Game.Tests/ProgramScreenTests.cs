/*
 * Builds scenes to check the help dialog's paytable layout, the link between dialogs and
 * auto-spin, the mastery widget, modifier configs read from the save folder, and the screen's
 * mixer switch and shake. Each scene gets its own temp save folder.
 */
using System.IO;
using System.Linq;
using Engine;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ProgramScreenTests
    {
        private static string SaveFolder()
        {
            return Path.Combine(Path.GetTempPath(), "slot-tests-" + Path.GetRandomFileName());
        }

        [Fact]
        public void InfoButtonLaysOutOnePaytableRowPerPayout()
        {
            // Seed 4 is passed to every scene here except the one that needs a known win.
            Scene scene = Scene.Build("data", SaveFolder(), "Classic", 4);
            scene.BottomUI.InfoButton.Press();
            scene.Step();

            // Single requires exactly one dialog to be open after the press.
            HelpDialog help = (HelpDialog)scene.UI.DialogManager.GetCurrentDialogs().Single();
            AutoPayoutElement cherry = help.PayoutElements.Single(e => e.name == "Cherry");
            // Rows are read including inactive ones, as count and payout text joined by a space.
            Assert.Equal(new[] { "3 = 5", "2 = 2" }, cherry.GetComponentsInChildren<PayoutText>(true).Select(t => t.Count.text + " " + t.Payout.text));
            Assert.Equal(4, help.PayoutElements.Count);
            // A 3x3 window has four vertical and four horizontal lines.
            Assert.Equal(8, help.GridRenderer.Lines.Count);
            Assert.True(scene.PressDialogButton("close"));
            scene.Step();
            Assert.Empty(scene.UI.DialogManager.GetCurrentDialogs());
        }

        [Fact]
        public void MixedPayoutLaysItsFourSymbolsOnAGridWithItsLabelUnderTheirCentre()
        {
            Scene scene = Scene.Build("data", SaveFolder(), "MultiLine", 4);
            SlotConfig config = scene.Root.CurrentView.Machine.Config;
            // Adds an unordered four-symbol payout to the loaded config before the dialog is laid
            // out.
            config.Payouts.Add(config.CreatePayout("Seven:Bell:Flame:Cherry", "Unordered", null, 3, "Credits", 10, false, 0, null, 0));
            // Laid out while showing, so the layout measures what it places.
            HelpDialog help = new GameObject("HelpDialog").AddComponent<HelpDialog>();
            try
            {
                // Init sits in a try so the config is dropped even if layout throws.
                help.Init(config, scene.Root.ArtSet);
            }
            finally
            {
                // The next test reads the machine's workbook anew.
                ConfigManager.Instance.Configs.Remove("MultiLine");
            }

            AutoPayoutElement mixed = help.PayoutElements.Single(e => e.name == "Seven:Bell:Flame:Cherry");
            Vector3[] symbols = mixed.GetComponentsInChildren<SimpleSymbol>().Select(s => s.transform.localPosition).ToArray();
            // Four distinct positions show the symbols were spread out, not stacked.
            Assert.Equal(4, symbols.Distinct().Count());
            Assert.Equal("Mixed", mixed.AdditionalInfoText.text);
            // The label x must match the midpoint of the outer symbols to 4 places. For example,
            // symbols at x = -1 and 1 put it at 0.
            Assert.Equal((symbols.Min(p => p.x) + symbols.Max(p => p.x)) / 2, mixed.AdditionalInfoText.transform.localPosition.x, 4);
        }

        [Fact]
        public void OpenDialogHoldsAutoSpinBackUntilItCloses()
        {
            Scene scene = Scene.Build("data", SaveFolder(), "Classic", 4);
            scene.BottomUI.InfoButton.Press();
            // Auto-spin is switched on while the info dialog is open.
            scene.BottomUI.AutoSpinCheckbox.Press();
            scene.Step();

            // The queue stays stopped, and credits stay at the starting 5000, so no bet was taken.
            Assert.False(scene.Root.Queue.IsRunning);
            Assert.Equal(5000, UserManager.Instance.User.Credits);
            Assert.True(scene.PressDialogButton("close"));
            scene.Step();
            Assert.True(scene.Root.Queue.IsRunning);
        }

        [Fact]
        public void SpinBeatingTheBiggestWinMovesTheMasteryWidget()
        {
            // Seed 938 gives a 400 win on Classic, with turbo on to keep the spin short.
            Scene scene = Scene.Build("data", SaveFolder(), "Classic", 938);
            scene.Root.TurboMode = true;
            MachineMasteryUIWidget widget = scene.Root.MachineUI.MasteryWidget;
            MachineMasterySet bronze = widget.MasterySetLevels.First(s => s.MasterySetName == "Bronze");
            Assert.False(bronze.Levels[0].StateAchieved.activeSelf);

            scene.BottomUI.SpinButton.Press();
            scene.RunUntilIdle(1);

            Assert.Equal(400, UserManager.Instance.GetHighestWinForMachine("Classic"));
            // A 400 win reaches the first bronze level but not the second.
            Assert.True(bronze.Levels[0].StateAchieved.activeSelf);
            Assert.False(bronze.Levels[1].StateAchieved.activeSelf);
            Assert.Equal("400", widget.BiggestWinText.text);
            // Exactly one next-level icon is active, and it is the one for level 2.
            Assert.True(widget.NextLevelIcons.Single(i => i.gameObject.activeSelf).name == "NextLevel2");
        }

        [Fact]
        public void NewerDiskCopyPicksTheFirstValidCohortsModifierForTheMachine()
        {
            string save = SaveFolder();
            Directory.CreateDirectory(save);
            // The config is written before Build, so the manager finds it on disk. Veterans need
            // Level 1000 or more, so a new player falls to Everyone.
            File.WriteAllText(Path.Combine(save, MachineModifierManager.CONFIG_NAME), @"{
  ""Version"": 2,
  ""Cohorts"": [
    { ""CohortName"": ""Veterans"", ""Conditions"": [ { ""Key"": ""Level"", ""Min"": 1000 } ] },
    { ""CohortName"": ""Everyone"" }
  ],
  ""MachineModifierCohorts"": [
    { ""CohortName"": ""Veterans"", ""Modifiers"": [ { ""Machines"": [ ""AllMachines"" ], ""RTPModifier"": -100 } ] },
    { ""CohortName"": ""Everyone"", ""Modifiers"": [
      { ""Machines"": [ ""ClassicFreeSpins"" ], ""RTPModifier"": -100 },
      { ""Machines"": [ ""AllMachines"" ], ""RTPModifier"": 100 } ] }
  ]
}");
            Scene scene = Scene.Build("data", save, "Classic", 4);
            scene.Root.TurboMode = true;
            Assert.Equal("Disk", MachineModifierManager.CONFIG_LOADED_FROM);

            scene.BottomUI.SpinButton.Press();
            scene.RunUntilIdle(1);

            // A modifier of 100 always takes the up branch, which counts its retries on the player.
            Assert.Equal(1, UserManager.Instance.User.GetResource(SpinOptions.RTP_UP_COUNT_KEY).Count);
            // ClassicFreeSpins gets -100 from its own entry in the Everyone cohort, which comes
            // before the AllMachines one.
            Assert.Equal(-100, MachineModifierManager.Instance.GetRTPModifier("ClassicFreeSpins"));
        }

        [Fact]
        public void EnabledScreenSwitchesTheMixerAndAShakeReturnsIt()
        {
            UnityLoop.Reset();
            GameObject screen = new GameObject("Screen");
            // The object stays inactive while the component is added and placed, so enabling
            // happens once, at (5, 6, 0).
            screen.SetActive(false);
            screen.AddComponent<ScreenBehavior>();
            screen.transform.position = new Vector3(5, 6, 0);
            screen.SetActive(true);
            // Enabling the screen switched the audio snapshot.
            Assert.Equal("Bonus play mode", SlotsAudioManager.Instance.Snapshot);

            // A 0.2 s shake runs inside 60 frames. The screen must move on at least one frame and
            // end exactly where it began.
            screen.GetComponent<ScreenBehavior>().Shake(0.2f);
            bool moved = false;
            for (int frame = 0; frame < 60; frame++)
            {
                UnityLoop.Step(Scene.FRAME);
                moved |= screen.transform.position != new Vector3(5, 6, 0);
            }

            Assert.True(moved);
            Assert.Equal(new Vector3(5, 6, 0), screen.transform.position);
        }
    }
}
