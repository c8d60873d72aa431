// Plays Unity's part for the machine screen: it makes the objects that the screen's scene holds,
// with the fields an inspector would set, and runs the frame loop. The game itself is in
// 002_part and 001_Engine.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Scene
{
    /// <summary>
    /// One frame is a sixtieth of a second of the game's clock.
    /// </summary>
    public const float FRAME = 1f / 60f;

    public SimpleMachineRoot Root { get; private set; }
    public UILogic UI { get; private set; }
    public BaseBottomUI BottomUI { get; private set; }

    /// <summary>
    /// Clears the scene and builds the machine screen for a machine of the data folder, with the
    /// player saved in saveFolder. A seed makes the spins repeat from run to run. With a mission
    /// the player picks that mission first, and the screen is the mission's.
    /// </summary>
    public static Scene Build(string dataFolder, string saveFolder, string machine, uint? seed, string mission = null)
    {
        // UnityLoop.Reset runs first so objects from an earlier Build do not stay in the frame
        // loop.
        UnityLoop.Reset();
        ConfigManager.Instance.DataFolder = dataFolder;
        // Setting SaveFolder drops the loaded player and the session's machine list, so the player
        // is loaded from this folder on first use.
        UserManager.Instance.SaveFolder = saveFolder;
        // The seed goes back to 0 on every build, so a seed from an earlier build does not carry
        // into an unseeded one.
        SlotLogic.SeedOverwrite = 0;
        if (seed.HasValue)
        {
            SlotLogic.OverwriteSeed(seed.Value);
        }

        if (mission != null)
        {
            // The mission starts before the UI is made because the choice of machine UI below
            // depends on whether a mission is active.
            MissionManager.Instance.StartMission(mission);
        }

        Scene scene = new Scene();
        GameObject ui = new GameObject("UI");
        scene.UI = ui.AddComponent<UILogic>();
        scene.BottomUI = MakeBottomUI(ui.transform);
        // The machine UI is a mission UI while a mission is active, and the classic UI otherwise;
        // both are placed on the same UI object.
        BaseMachineSpecificUI machineUI = MissionManager.Instance.ActiveMission != null ? (BaseMachineSpecificUI)ui.AddComponent<MissionMachineSpecificUI>() : ui.AddComponent<ClassicMachineSpecificUI>();
        machineUI.BottomUI = scene.BottomUI;
        machineUI.InfoText = "LINE UP 3 TO WIN";
        machineUI.MasteryWidget = MakeMasteryWidget(ui.transform);

        GameObject root = new GameObject("MachineRoot");
        scene.Root = root.AddComponent<SimpleMachineRoot>();
        scene.Root.MachineName = machine;
        scene.Root.UI = scene.UI;
        scene.Root.MachineUI = machineUI;
        scene.Root.ArtSet = root.AddComponent<tk2dSpriteCollectionData>();
        // Each number is a step's length in seconds, and MakeTransition makes only the last step
        // swappable; EnterStandardWin, for example, has a 0.5-second step and then a 1-second
        // swappable step.
        scene.Root.Transitions = new List<SimpleTransition>()
        {
            MakeTransition(root.transform, "EnterStandardWin", 0.5f, 1f),
            MakeTransition(root.transform, "BigWin", 3f),
            MakeTransition(root.transform, "CardTransition", 1f),
            MakeTransition(root.transform, "WildBurst", 0.5f),
            MakeTransition(root.transform, "BonusSpin", 1f)
        };
        scene.Root.MiniJackpotWinAnimation.Prefab = UnityLoop.MakePrefab(new GameObject("MiniJackpotWin"));
        scene.Root.MajorJackpotWinAnimation.Prefab = UnityLoop.MakePrefab(new GameObject("MajorJackpotWin"));
        scene.Root.GrandJackpotWinAnimation.Prefab = UnityLoop.MakePrefab(new GameObject("GrandJackpotWin"));
        // The UI's Root is set only after the root has all its fields.
        scene.UI.Root = scene.Root;

        // One frame runs before the scene is returned, so the first Describe shows the state after
        // that frame.
        scene.Step();
        return scene;
    }

    public void Step()
    {
        // Each step moves the shared UnityLoop forward by one frame, a sixtieth of a second.
        UnityLoop.Step(FRAME);
    }

    /// <summary>
    /// Runs frames until the screen is idle or shows a dialog, or until maxSpins spins have shown
    /// while spins go on by themselves (auto-spin, free spins, bonus games). onSpinShown is called
    /// as each spin finishes showing. Returns how many spins showed.
    /// </summary>
    public int RunUntilIdle(int maxSpins, System.Action<SimpleMachineFeature> onSpinShown = null)
    {
        int spins = 0;
        // wasRunning starts from the queue's state, so a spin already started by the press frames
        // in Program still counts when it ends.
        bool wasRunning = Root.Queue.IsRunning;
        // spinView holds the machine that was up when the spin began, which can differ from the
        // one up when it ends.
        SimpleMachineFeature spinView = Shown;
        m_spinScreen = null;
        // The frame limit is about 4.6 hours of game time at 60 frames a second, and it ends a
        // loop whose screen never goes idle.
        for (int frame = 0; frame < 1000000; frame++)
        {
            if (!wasRunning)
            {
                // While no spin runs, the machine up now is the one the next spin will play, and
                // any screen saved earlier is dropped.
                spinView = Shown;
                m_spinScreen = null;
            }
            Step();
            bool running = Root.Queue.IsRunning;
            if (onSpinShown != null && running && spinView == Shown)
            {
                // While the spin runs and its machine is still up, its screen is saved on every
                // frame, so m_spinScreen holds the last view of it before it was left.
                m_spinScreen = Describe(spinView);
            }
            // A spin has ended on the first frame the queue stops running.
            if (wasRunning && !running)
            {
                // A mission that the spin ended leaves on the next frame: the spin shows after it.
                if (Root.CurrentView.ShouldExit)
                {
                    Step();
                }
                // A spin that moved to another machine is shown on the machine it played first.
                if (onSpinShown != null && spinView != Shown)
                {
                    // Example: a reel spin that starts a bonus game leaves spinView on the reel
                    // machine while Shown is the bonus game; the callback gets the reel machine
                    // first, which Describe answers with the saved screen, and then the bonus
                    // game.
                    onSpinShown(spinView);
                }
                if (onSpinShown != null)
                {
                    onSpinShown(Shown);
                }
                // With maxSpins 10, the run stops after the tenth spin even while auto-spin or
                // free spins would go on.
                if (++spins >= maxSpins)
                {
                    break;
                }
            }
            wasRunning = running;
            // The run also stops for the race's end dialog, which is a view on the machine and is
            // not counted among the dialog manager's dialogs.
            if (Root.IsIdle || UI.DialogManager.GetCurrentDialogs().Count > 0 || RaceDialog() != null)
            {
                // A dialog stops a spin that moved to another machine: it is shown on the machine
                // it played first.
                if (onSpinShown != null && running && spinView != Shown)
                {
                    onSpinShown(spinView);
                }
                break;
            }
        }
        return spins;
    }

    /// <summary>
    /// The screen of the machine whose spin plays, as last seen while it was up.
    /// </summary>
    private string m_spinScreen;

    /// <summary>
    /// The machine up now: a bonus game, or else a reel machine.
    /// </summary>
    private SimpleMachineFeature Shown
    {
        // The bonus view is cast to the shared type so that ?? can fall back to the reel view when
        // no bonus game is up.
        get { return (SimpleMachineFeature)Root.CurrentBonusView ?? Root.CurrentView; }
    }

    /// <summary>
    /// What the screen shows: a machine's reel window, or a bonus game's name and what its spin
    /// won (the machine up now, by default), the bottom UI and the player's credits. A spun machine
    /// that is no longer up shows as it was last seen.
    /// </summary>
    public string Describe(SimpleMachineFeature screen = null)
    {
        if (screen != null && screen != Shown && m_spinScreen != null)
        {
            // The saved screen is used only for a machine other than the one up now, and only when
            // one was saved during the spin.
            return m_spinScreen;
        }
        screen = screen ?? Shown;
        // For a bonus game, view falls back to the reel machine, so the mission, race and feature
        // lines below still read the reel machine.
        SimpleMachineView view = screen as SimpleMachineView ?? Root.CurrentView;
        BonusMachineView bonus = screen as BonusMachineView;
        List<string> lines = new List<string>();
        if (bonus != null)
        {
            lines.Add(bonus.Machine.Config.Name);
            if (bonus.LastSpinResult != null)
            {
                // Each reward prints as its count then its name, separated by commas; a spin with
                // an empty reward list prints "nothing".
                lines.Add("  Won " + (bonus.Won.Count == 0 ? "nothing" : string.Join(", ", bonus.Won.Select(r => r.Count + " " + r.Name))));
            }
        }
        else
        {
            lines.Add(view.Machine.Config.Name);
            // The row count comes from the first reel, and each symbol is padded to 8 characters
            // with the trailing spaces trimmed; a cell covered by a wild shows the spin result's
            // symbol instead of the symbol the reel holds.
            for (int row = 0; row < view.Reels[0].VisibleSymbolHeight; row++)
            {
                lines.Add("  " + string.Join(" ", view.Reels.Select(r => (IsCoveredByWild(view, r.ReelIndex, row) ? view.LastSpinResult.Spin.Result.MachineSymbols[r.ReelIndex][row].Name : r.GetSymbolAtIndex(row).SymbolName).PadRight(8))).TrimEnd());
            }
        }
        // An empty win display prints as 0, and credits print without abbreviation, grouping or
        // decimals, so 12500.7 prints as 12501.
        lines.Add(string.Format("  Bet {0}  Win {1}  Credits {2}  Auto {3}  Turbo {4}",
            BottomUI.BetDisplay.text, BottomUI.WinDisplay.text == string.Empty ? "0" : BottomUI.WinDisplay.text,
            Util.CreditFormat(UserManager.Instance.User.Credits, false, false, Util.DecimalFormat.NoDecimals), UI.IsAutoSpinning ? "on" : "off", Root.TurboMode ? "on" : "off"));
        lines.Add("  Info: " + BottomUI.InfoText.text);
        if (BottomUI.ChallengeContainer.activeSelf)
        {
            // The challenge line shows the progress percent while the progress bar is active, and
            // the ineligible text otherwise.
            lines.Add("  Challenge: " + (BottomUI.ChallengeProgressBar.activeSelf ? BottomUI.ChallengeProgressPercent.text : BottomUI.ChallengeIneligibleText.text));
        }
        if (BottomUI.DailyChallengeContainer.activeSelf)
        {
            // The completed and total texts are joined as they stand, with nothing placed between
            // them.
            lines.Add("  Daily challenges: " + BottomUI.DailyChallengeCompleted.text + BottomUI.DailyChallengeTotal.text + " (" + BottomUI.DailyChallengeMinBet.text + ")");
        }
        Assets.SlotMachineLogic.Mission mission = MissionManager.Instance.ActiveMission;
        if (mission != null)
        {
            Engine.MissionData data = MissionManager.Instance.GetMissionData(UserManager.Instance.User, mission);
            // A break-chains mission shows its chains left where any other mission shows what it
            // has collected.
            lines.Add("  Mission " + mission.Name + ": spins " + data.SpinsCompleted + "/" + mission.SpinLimit + (mission is BreakChainsMission ? ", chains left " + ChainsLeft((BreakChainsMission)mission) : ", collected " + data.Collected) + (data.Failed ? ", failed" : string.Empty));
        }
        Engine.User user = UserManager.Instance.User;
        lines.Add("  Level " + user.Level.LevelNum + " (Exp " + user.Exp + "/" + user.Level.RequiredExp + ")  Energy " + user.GetResource("Energy").Count + "  Rocket cards " + user.GetResource("RocketCards").Count);
        MachineMasteryUIWidget mastery = Root.MachineUI.MasteryWidget;
        // The tier shown is the first mastery set whose object is active; with none active, no
        // mastery line is written.
        MachineMasterySet set = mastery.MasterySetLevels.FirstOrDefault(s => s.gameObject.activeSelf);
        if (set != null)
        {
            tk2dSprite next = mastery.NextLevelIcons.FirstOrDefault(i => i.gameObject.activeSelf);
            // The level count is the number of the set's achieved-state objects that are active.
            lines.Add("  Mastery " + set.MasterySetName + " " + set.Levels.Count(l => l.StateAchieved.activeSelf) + "/" + set.Levels.Count + "  Biggest win " + mastery.BiggestWinText.text + (next != null ? "  Next " + next.name : string.Empty));
        }
        foreach (DialogView dialog in UI.DialogManager.GetCurrentDialogs())
        {
            // The bracketed names are the button names the user types after press.
            lines.Add("  Dialog: " + dialog.Title + " - " + dialog.Text + "  [" + string.Join("] [", dialog.Buttons.Keys) + "]");
        }
        RacingFeatureDialogView race = RaceDialog();
        if (race != null)
        {
            // The race dialog's prize is read from the racing feature of the reel machine, and
            // collect is the one button it offers.
            lines.Add("  Dialog: Race over - " + race.PlacementText.text + ", prize " + view.Machine.GetFeature<Engine.RacingFeature>().GetPrize() + "  [collect]");
        }
        string shown = DescribeFeatures(view);
        if (shown.Length > 0)
        {
            lines.Add("  Shown:" + shown);
        }
        return string.Join("\n", lines);
    }

    /// <summary>
    /// A break-chains mission's chains left on the machine, of its chain layout's total.
    /// </summary>
    private string ChainsLeft(BreakChainsMission mission)
    {
        Engine.BreakingChainsSlotFeature chains = Root.Logic.PrimaryMachine.GetFeature<Engine.BreakingChainsSlotFeature>();
        // The total comes from the machine config's layout at the mission's layout index, while
        // the count left comes from the primary machine's chain feature.
        return chains == null ? "none (the machine has no chain layout " + mission.ChainLayoutIndex + ")" : chains.Layout.CurrentChainCount + "/" + Root.Logic.Config.ChainLayouts[mission.ChainLayoutIndex].TotalChainCount;
    }

    /// <summary>
    /// Whether a burst's or a sticky wild's effect covers a cell: the spin that shows it turned the
    /// cell into that wild.
    /// </summary>
    private static bool IsCoveredByWild(SimpleMachineView view, int reel, int row)
    {
        WildBurstFeatureView bursts = view.GetComponent<WildBurstFeatureView>();
        StickyWildsFeatureView sticky = view.GetComponent<StickyWildsFeatureView>();
        // A burst cell is matched by its point, and a sticky wild by whether its instance sits
        // under that cell's symbol object.
        return (bursts != null && bursts.WildBurstVFXPoints.Contains(new Engine.Point(reel, row)))
            || (sticky != null && sticky.StickyWildInstances.Any(i => i.transform.parent == view.Reels[reel].GetSymbolAtIndex(row).transform));
    }

    /// <summary>
    /// What the last spin's features showed on this machine.
    /// </summary>
    private string DescribeFeatures(SimpleMachineView view)
    {
        string shown = string.Empty;
        // The result is null until this machine has shown a spin, so each part below checks for
        // that first.
        Engine.SpinResult result = view.LastSpinResult == null ? null : view.LastSpinResult.Spin.Result;
        if (result != null && result.HypeResults != null)
        {
            // The reel printed is the first that has a tease, and it is -1 if the list has none.
            shown += " tease " + result.HypeResults.HypeType + " on reel " + result.HypeResults.ReelHypes.IndexOf(true);
        }
        if (result != null && result.ReplayCount > 0)
        {
            shown += " replay x" + result.ReplayCount;
        }
        foreach (Engine.WinningProgressiveJackpot jackpot in result == null ? Enumerable.Empty<Engine.WinningProgressiveJackpot>() : result.Winnings.OfType<Engine.WinningProgressiveJackpot>())
        {
            // Each jackpot payout is rounded to a whole number.
            shown += " " + jackpot.JackpotType + " " + jackpot.Payout.Amount.ToString("0");
        }
        foreach (Engine.ChainsDisplayMechanic chains in result == null ? Enumerable.Empty<Engine.ChainsDisplayMechanic>() : result.DisplayMechanics.OfType<Engine.ChainsDisplayMechanic>())
        {
            shown += " chains broke " + string.Join(" ", chains.ChainsToBreak.Select(p => p.x + "," + p.y));
        }
        // A slide is listed only when at least one reel moved.
        if (result != null && result.PositionShifts != null && result.PositionShifts.Any(s => s != 0))
        {
            shown += " slide " + string.Join(",", result.PositionShifts);
        }
        foreach (Engine.FlushSpawnDatum flush in view.FinalFlushSpawnData)
        {
            // A flush covers rows Y through Y+Height-1; Y 1 with Height 3 prints "rows 1-3".
            shown += " flush reel " + flush.X + " rows " + flush.Y + "-" + (flush.Y + flush.Height - 1);
        }
        Engine.LockedReelsFeature lockedReels = view.Machine.GetFeature<Engine.LockedReelsFeature>();
        Engine.LockedReelBuff[] locked = UserManager.Instance.User.BuffManager.GetLockedReels(view.Machine.Config.Name);
        // The locked reels come from the player's buffs for this machine, and they are shown only
        // when the machine has the locked-reels feature.
        if (lockedReels != null && locked.Length > 0)
        {
            shown += " locked reels " + string.Join(",", locked.Select(b => b.ReelIndex)) + " respin x" + lockedReels.CurrentMultiplier;
        }
        RacingFeatureView race = view.GetComponent<RacingFeatureView>();
        if (race != null && race.ProgressText != null && race.ProgressText.text != "")
        {
            shown += " race " + race.ProgressText.text;
        }
        WildBurstFeatureView bursts = view.GetComponent<WildBurstFeatureView>();
        if (bursts != null && bursts.WildBurstVFXPoints.Count > 0)
        {
            shown += " burst wilds " + string.Join(" ", bursts.WildBurstVFXPoints.Select(p => p.X + "," + p.Y));
        }
        RandomWildMultiplierFeatureView multiplier = view.GetComponent<RandomWildMultiplierFeatureView>();
        if (multiplier != null && result != null && result.DisplayMechanics.OfType<Engine.RandomWildMultiplierDisplayMechanic>().Any(m => m.IsActiveInSpin))
        {
            shown += " wild multiplier " + multiplier.MultiplierText.text;
        }
        StickyWildsFeatureView sticky = view.GetComponent<StickyWildsFeatureView>();
        if (sticky != null && sticky.StickyWildInstances.Count > 0)
        {
            // Buff rows are counted from the other end of the reel; with 3 visible symbols a buff
            // at Y 0 prints as row 2, so it matches the rows of the reel window above.
            shown += " sticky wilds " + string.Join(" ", UserManager.Instance.User.BuffManager.GetValidActiveBuffs(view.Machine.Config.Name, null).OfType<Engine.StickySymbolBuff>().Select(b => b.X + "," + (view.Machine.Config.VisibleSymbolsPerReel - 1 - b.Y)));
        }
        if (Root.IsProgressive)
        {
            // The three pots print in a fixed order, mini/major/grand, each rounded to a whole
            // number.
            shown += " pots " + string.Join("/", new[] { "MiniJackpot", "MajorJackpot", "GrandJackpot" }.Select(t => Root.GetJackpotPot(t).Value.ToString("0")));
        }
        return shown;
    }

    private static BaseBottomUI MakeBottomUI(Transform parent)
    {
        // The bottom UI gets the buttons, texts and containers that Describe and Program's
        // commands read, each as a child object.
        GameObject bottom = new GameObject("BottomUI");
        bottom.transform.SetParent(parent, false);
        BaseBottomUI bottomUI = bottom.AddComponent<BaseBottomUI>();
        bottomUI.SpinButton = Make<tk2dUIItem>(bottom.transform, "SpinButton");
        bottomUI.InfoButton = Make<tk2dUIItem>(bottom.transform, "InfoButton");
        bottomUI.InfoText = Make<tk2dTextMesh>(bottom.transform, "InfoText");
        bottomUI.BetAddButton = Make<tk2dUIItem>(bottom.transform, "BetAddButton");
        bottomUI.BetSubtractButton = Make<tk2dUIItem>(bottom.transform, "BetSubtractButton");
        bottomUI.BetDisplay = Make<tk2dTextMesh>(bottom.transform, "BetDisplay");
        bottomUI.WinDisplay = Make<tk2dTextMesh>(bottom.transform, "WinDisplay");
        bottomUI.AutoSpinContainer = new GameObject("AutoSpinContainer");
        bottomUI.AutoSpinContainer.transform.SetParent(bottom.transform, false);
        bottomUI.AutoSpinCheckbox = Make<tk2dUIItem>(bottomUI.AutoSpinContainer.transform, "AutoSpinCheckbox");
        // The field holds the check sprite's game object, whose active state stands for the check
        // mark.
        bottomUI.AutoSpinCheck = Make<tk2dSprite>(bottomUI.AutoSpinContainer.transform, "AutoSpinCheck").gameObject;
        bottomUI.TurboSpinContainer = new GameObject("TurboSpinContainer");
        bottomUI.TurboSpinContainer.transform.SetParent(bottom.transform, false);

        bottomUI.ChallengeContainer = Make<Transform>(bottom.transform, "ChallengeContainer").gameObject;
        bottomUI.ChallengeUI = Make<tk2dUIItem>(bottomUI.ChallengeContainer.transform, "ChallengeUI");
        bottomUI.ChallengeProgressBar = Make<Transform>(bottomUI.ChallengeContainer.transform, "ChallengeProgressBar").gameObject;
        bottomUI.ChallengeProgressPercent = Make<tk2dTextMesh>(bottomUI.ChallengeContainer.transform, "ChallengeProgressPercent");
        bottomUI.ChallengeIneligibleText = Make<tk2dTextMesh>(bottomUI.ChallengeContainer.transform, "ChallengeIneligibleText");
        bottomUI.ChallengeProgressSprite = Make<tk2dSlicedSprite>(bottomUI.ChallengeProgressBar.transform, "ChallengeProgressSprite");
        // The progress sprite is given a size of 200 by 20.
        bottomUI.ChallengeProgressSprite.dimensions = new Vector2(200, 20);
        bottomUI.ChallengeProgressGlow = Make<tk2dSlicedSprite>(bottomUI.ChallengeProgressBar.transform, "ChallengeProgressGlow");
        bottomUI.DailyChallengeContainer = Make<Transform>(bottom.transform, "DailyChallengeContainer").gameObject;
        bottomUI.DailyChallenge = Make<tk2dUIItem>(bottomUI.DailyChallengeContainer.transform, "DailyChallenge");
        bottomUI.DailyChallengeCompleted = Make<tk2dTextMesh>(bottomUI.DailyChallengeContainer.transform, "DailyChallengeCompleted");
        bottomUI.DailyChallengeTotal = Make<tk2dTextMesh>(bottomUI.DailyChallengeContainer.transform, "DailyChallengeTotal");
        bottomUI.DailyChallengeMinBet = Make<tk2dTextMesh>(bottomUI.DailyChallengeContainer.transform, "DailyChallengeMinBet");
        return bottomUI;
    }

    /// <summary>
    /// The mastery box: one set of level states per tier of the game data, its level texts, the
    /// tiers' icons, the next tier's icon and the info overlay.
    /// </summary>
    private static MachineMasteryUIWidget MakeMasteryWidget(Transform parent)
    {
        MachineMasteryUIWidget widget = Make<MachineMasteryUIWidget>(parent, "MasteryWidget");
        Transform box = widget.transform;
        widget.Container = box.gameObject;
        widget.ContainerBox = Make<tk2dUIItem>(box, "ContainerBox");
        widget.BiggestWinText = Make<tk2dTextMesh>(box, "BiggestWin");
        widget.MasteryInfoOverlay = Make<Transform>(box, "MasteryInfoOverlay").gameObject;
        Transform overlay = widget.MasteryInfoOverlay.transform;
        widget.XButton = Make<tk2dUIItem>(overlay, "XButton");
        widget.NextLevelText = Make<tk2dTextMesh>(overlay, "NextLevelText");
        widget.BiggestWinDialogText = Make<tk2dTextMesh>(overlay, "BiggestWin");
        widget.MasterySetLevels = new List<MachineMasterySet>();
        widget.LevelTextList = new List<tk2dTextMesh>();
        widget.NextLevelIcons = new List<tk2dSprite>();
        widget.LevelIcons = new List<MasteryLevelIconContainer>();
        List<Engine.MachineMasteryLevel> tiers = ConfigManager.Instance.Data.MasteryTiers;
        // Each tier of the game data gets one set named after it, an icon container, a next-level
        // icon NextLevel1, NextLevel2 and so on, and an achieved and an unachieved state object
        // for each of its thresholds.
        for (int tier = 0; tier < tiers.Count; tier++)
        {
            MachineMasterySet set = Make<MachineMasterySet>(box, tiers[tier].Name);
            set.MasterySetName = tiers[tier].Name;
            widget.MasterySetLevels.Add(set);
            MasteryLevelIconContainer icons = Make<MasteryLevelIconContainer>(overlay, tiers[tier].Name + "Icons");
            icons.LevelName = tiers[tier].Name;
            icons.Icons = new List<tk2dSprite>() { Make<tk2dSprite>(icons.transform, tiers[tier].Name + "Icon") };
            widget.LevelIcons.Add(icons);
            widget.NextLevelIcons.Add(Make<tk2dSprite>(overlay, "NextLevel" + (tier + 1)));
            for (int level = 0; level < tiers[tier].Thresholds.Count; level++)
            {
                set.Levels.Add(new MasteryLevelState() { StateAchieved = Make<Transform>(set.transform, "Achieved" + level).gameObject, StateUnachieved = Make<Transform>(set.transform, "Unachieved" + level).gameObject });
            }
        }
        // There are as many level texts as the largest threshold count of any tier; tiers with 3
        // and 5 thresholds get five texts.
        for (int level = 0; level < tiers.Max(t => t.Thresholds.Count); level++)
        {
            widget.LevelTextList.Add(Make<tk2dTextMesh>(overlay, "Level" + level));
        }
        return widget;
    }

    private static T Make<T>(Transform parent, string name) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        // Every GameObject already has a Transform, so Make<Transform> returns that one instead of
        // adding a second.
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    /// <summary>
    /// Presses a button of the dialog showing; false when it has no such button.
    /// </summary>
    public bool PressDialogButton(string button)
    {
        // While the race dialog shows, collect goes to it before any other dialog is checked.
        if (RaceDialog() != null && button == "collect")
        {
            return RaceDialog().CollectButton.Press();
        }
        // Only the first open dialog's buttons can be pressed; an unknown name, or no dialog at
        // all, gives false.
        DialogView dialog = UI.DialogManager.GetCurrentDialogs().FirstOrDefault();
        tk2dUIItem item;
        return dialog != null && dialog.Buttons.TryGetValue(button, out item) && item.Press();
    }

    /// <summary>
    /// The race's goal dialog when it shows on the machine up now.
    /// </summary>
    private RacingFeatureDialogView RaceDialog()
    {
        RacingFeatureDialogView race = Root.CurrentView.GetComponent<RacingFeatureDialogView>();
        // The race dialog counts only while its end-goal object is active.
        return race != null && race.EndGoalReachedDialog.activeSelf ? race : null;
    }

        private static SimpleTransition MakeTransition(Transform parent, string name, params float[] stepSeconds)
    {
        SimpleTransition transition = Make<SimpleTransition>(parent, name);
        // Steps are named after the transition plus their index, such as BigWin0, and only the
        // last step is swappable.
        transition.Steps = stepSeconds.Select((s, i) => new SimpleTransition.TransitionStep() { Name = name + i, DurationSeconds = s, Swappable = i == stepSeconds.Length - 1 }).ToList();
        // The transition is made inactive after it is set up.
        transition.gameObject.SetActive(false);
        return transition;
    }
}
