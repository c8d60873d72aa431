using System;
using System.Collections.Generic;
using System.Linq;
using Engine;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// The root of the machine screen. On Start it loads the machine named MachineName and its
/// secondary machines, builds a view for each, and sets up the machine UI. A spin press plays a
/// spin: SlotLogic decides it, and the spin's operations show it through the queue. While the
/// player auto-spins, or a secondary machine (free spins, a bonus game) is up, the next spin
/// starts as soon as the queue is done.
/// </summary>
public class SimpleMachineRoot : MonoBehaviour
{
    /// <summary>
    /// How a machine-specific UI may scale and place the machine on the screen.
    /// </summary>
    public class ScaleOptions
    {
    }

    /// <summary>
    /// The animation shown for a progressive jackpot tier.
    /// </summary>
    [Serializable]
    public class WinAnimation
    {
        public GameObject Prefab;
    }

    public string MachineName;
    public UILogic UI;
    public BaseMachineSpecificUI MachineUI;
    public tk2dSpriteCollectionData ArtSet;
    public List<SimpleTransition> Transitions = new List<SimpleTransition>();
    public bool IsProgressive;
    public bool DisableDefaultAnticipationSound;
    public Color? AnticipationColorOverride;
    public bool TurboMode;
    public WinAnimation MiniJackpotWinAnimation = new WinAnimation();
    public WinAnimation MajorJackpotWinAnimation = new WinAnimation();
    public WinAnimation GrandJackpotWinAnimation = new WinAnimation();

    /// <summary>
    /// Seconds a jackpot's animation shows, and a jackpot meter takes to drain into the win.
    /// </summary>
    public float JackpotAnimationSeconds = 2f;
    public float JackpotDrainSeconds = 2f;

    /// <summary>
    /// How far the machine moves up while a challenge bar shows under it.
    /// </summary>
    public float ChallengeShift = 0.5f;

    private readonly List<SimpleMachineView> m_views = new List<SimpleMachineView>();
    private readonly List<BonusMachineView> m_bonusViews = new List<BonusMachineView>();
    private DateTime m_jackpotsFilledAt = DateTime.Now;

    public SimpleSound Sound { get; private set; }

    public SlotLogic Logic { get; private set; }

    public CrossFeatureStateContainer CFStateContainer { get; private set; }

    public MachineOperationQueue Queue { get; private set; }

    public SimpleMachineView CurrentView { get; private set; }

    /// <summary>
    /// The bonus game up now, over CurrentView; null while a reel machine is up.
    /// </summary>
    public BonusMachineView CurrentBonusView { get; private set; }

    /// <summary>
    /// The machine music playing now; null while none plays.
    /// </summary>
    public AudioClip CurrentMusic { get; private set; }

    /// <summary>
    /// Seconds since the player last did something on the machine.
    /// </summary>
    public float IdleElapsedTime { get; private set; }

    /// <summary>
    /// True when nothing plays and no spin is about to start by itself.
    /// </summary>
    public bool IsIdle
    {
        get { return !Queue.IsRunning && !ShouldSpinByItself(); }
    }

    private void Start()
    {
        Sound = new SimpleSound(MachineName);
        IsProgressive = GameLogic.IsMachineProgressive(MachineName);
        CFStateContainer = new CrossFeatureStateContainer();
        Queue = new MachineOperationQueue();

        MachineModifierManager.Instance.Init();
        SlotConfig config = ConfigManager.Instance.LoadSlotConfig(MachineName);
        Logic = new SlotLogic(this, config, ConfigManager.Instance.LoadSecondaryConfigs(MachineName));
        Logic.OnBetChange += OnBetChanged;
        Logic.OnBetChangedAutomatically += OnBetChanged;

        foreach (ISlotMachine machine in new[] { Logic.PrimaryMachine }.Concat(Logic.SecondaryMachines).Where(m => m.Config != null))
        {
            GameObject viewObject = new GameObject(machine.Config.Name);
            viewObject.transform.SetParent(transform, false);
            SimpleMachineView view = machine.Config.Hypes != null ? viewObject.AddComponent<HypeMachine>() : viewObject.AddComponent<SimpleMachineView>();
            view.Init(this, machine, ArtSet);
            view.IsProgressive = IsProgressive;
            AddFeatureViews(view);
            m_views.Add(view);
        }
        foreach (BonusMachine machine in Logic.SecondaryMachines.OfType<BonusMachine>())
        {
            GameObject viewObject = new GameObject(machine.Config.Name);
            viewObject.transform.SetParent(transform, false);
            BonusMachineView view = viewObject.AddComponent<BonusMachineView>();
            view.Init(this, machine);
            view.IsProgressive = IsProgressive;
            m_bonusViews.Add(view);
        }
        MachineUI.Init(this);
        OnBetChanged(0, Logic.GetSpinBet(), false, false);
        ShowView(m_views[0]);
        MachineUI.UpdateChallengeUI();
        PlayMachineMusic(CurrentView.LoadAsset<AudioClip>(MachineName + "Audio/Music"), 0f, null, true);
    }

    private void Update()
    {
        IdleElapsedTime += Time.deltaTime;
        FillJackpots();
        if (Logic != null && !Queue.IsRunning && CurrentView.ShouldExit)
        {
            LeaveMission();
        }
        if (Logic != null && !Queue.IsRunning && ShouldSpinByItself())
        {
            StartSpin();
        }
    }

    /// <summary>
    /// A spin press: skips what plays now, or starts a spin when nothing plays.
    /// </summary>
    public void OnSpinPressed()
    {
        if (Queue.IsRunning)
        {
            Queue.Skip();
        }
        else
        {
            StartSpin();
        }
    }

    public string GetMachineName()
    {
        return MachineName;
    }

    /// <summary>
    /// The mission is over: it leaves play, the player's own bet shows again, the player's
    /// auto-spin stops and the game is saved.
    /// </summary>
    private void LeaveMission()
    {
        CurrentView.ShouldExit = false;
        MissionManager.Instance.EndActiveMission();
        OnBetChanged(0, UserManager.Instance.User.BetAmount, false, false);
        if (UI.IsAutoSpinning)
        {
            UI.StopAutoSpin();
        }
        UserManager.Instance.Save(true);
    }

    public bool IsTurboModeEnabled()
    {
        return TurboMode;
    }

    public SimpleTransition FindTransition(string name)
    {
        return Transitions.FirstOrDefault(t => t != null && t.name == name);
    }

    public SimpleMachineFeature GetMachineViewForMachine(ISlotMachine machine)
    {
        return (SimpleMachineFeature)m_views.FirstOrDefault(v => v.Machine == machine) ?? m_bonusViews.FirstOrDefault(v => v.Machine == machine);
    }

    /// <summary>
    /// Called as a round on a secondary machine ends: the states its machines shared are dropped.
    /// </summary>
    public void ReturningToPrimary()
    {
        CFStateContainer = new CrossFeatureStateContainer();
    }

    /// <summary>
    /// Moves the machine up to make room for a challenge bar under it, or back down.
    /// </summary>
    public void AdjustUIForChallenges(bool isChallengeUIActive)
    {
        transform.localPosition = new Vector3(0, isChallengeUIActive ? ChallengeShift : 0, 0);
    }

    public void ResetIdleElapsedTime()
    {
        IdleElapsedTime = 0;
    }

    public void ResetMusicIdle()
    {
        ResetIdleElapsedTime();
    }

    public void PlayMachineMusic(AudioClip music, float durationSeconds, AudioMixerGroup mixerGroup, bool loop)
    {
        CurrentMusic = music;
    }

    public void StartFadeMusic()
    {
        CurrentMusic = null;
    }

    public void StopAutospin()
    {
        UI.StopAutoSpin();
    }

    /// <summary>
    /// The machine's progressive pots fill as the player's time goes by (the clock the reel stops
    /// wait on, not the frames): each tier's pot reaches its cap over the tier's cap time, from 0
    /// for a new player or a pot just won.
    /// </summary>
    private void FillJackpots()
    {
        ProgressiveJackpotConfig config = GameConfig.Instance.GetProgressiveConfigForMachine(MachineName);
        double seconds = (DateTime.Now - m_jackpotsFilledAt).TotalSeconds;
        m_jackpotsFilledAt = DateTime.Now;
        if (config == null)
        {
            return;
        }

        FillJackpot("MiniJackpot", config.MiniJackpotCap, ProgressiveJackpotConfig.MiniJackpotCapTime, seconds);
        FillJackpot("MajorJackpot", config.MajorJackpotCap, ProgressiveJackpotConfig.MajorJackpotCapTime, seconds);
        FillJackpot("GrandJackpot", config.GrandJackpotCap, ProgressiveJackpotConfig.GrandJackpotCapTime, seconds);
    }

    private void FillJackpot(string tier, double cap, double capSeconds, double seconds)
    {
        User.JackpotData pot = GetJackpotPot(tier);
        pot.Value = Math.Min(cap, pot.Value + cap * seconds / capSeconds);
    }

    /// <summary>
    /// The player's pot of a jackpot tier of this machine's progressive jackpot (its config's Id),
    /// made empty if there was none.
    /// </summary>
    public User.JackpotData GetJackpotPot(string tier)
    {
        Dictionary<string, User.JackpotData> pots;
        User user = UserManager.Instance.User;
        string id = GameConfig.Instance.GetProgressiveConfigForMachine(MachineName).Id;
        if (!user.Jackpots.TryGetValue(id, out pots))
        {
            pots = new Dictionary<string, User.JackpotData>();
            user.Jackpots[id] = pots;
        }
        User.JackpotData pot;
        if (!pots.TryGetValue(tier, out pot))
        {
            pot = new User.JackpotData();
            pots[tier] = pot;
        }
        return pot;
    }

    private bool ShouldSpinByItself()
    {
        return Logic != null && (UI.IsAutoSpinning || Logic.ShouldAutoSpin());
    }

    private void StartSpin()
    {
        // A spin waits while a dialog is open.
        if (UI.DialogManager.GetCurrentDialogs().Count > 0)
        {
            return;
        }
        if (!Logic.CanSpin())
        {
            UI.StopAutoSpin();
            return;
        }

        // The pots are filled up to now before the spin may win one.
        FillJackpots();
        Logic.FreeSpin = Logic.IsInFreeSpin();
        SimpleMachineView view = CurrentView;
        FeatureActionResult result = Logic.Spin();
        UserManager.Instance.UpdateLevel();
        // A bonus game played off the machine (PickRandom, HiLo, TimedPick) gives no spin: it
        // shows as a spin that won nothing.
        result.Spin = result.Spin ?? new Spin();
        if (CurrentBonusView != null)
        {
            QueueBonusSpinOperations(view, result);
            return;
        }
        MissionManager.Instance.RecordSpin(UserManager.Instance.User, result.Spin, view.Machine);
        result.CurrentView = view;
        view.LastSpinResult = result;
        view.AutoSpinHint = false;
        QueueSpinOperations(view, result);
    }

    /// <summary>
    /// A bonus game's spin shows on its view: it plays the BonusSpin transition, what it won adds to
    /// the win, and then the operations after a spin run for the reel machine under it.
    /// </summary>
    private void QueueBonusSpinOperations(SimpleMachineView view, FeatureActionResult result)
    {
        BonusMachineView bonus = CurrentBonusView;
        MissionManager.Instance.RecordSpin(UserManager.Instance.User, result.Spin, bonus.Machine);
        result.CurrentView = bonus;
        bonus.LastSpinResult = result;
        double credits = bonus.Won.Where(r => r.Name == "Credits").Sum(r => r.Count);
        Queue.Enqueue(new ShowTransitionOperation(FindTransition("BonusSpin"), view));
        Queue.Enqueue(new LambdaOperation(() => MachineUI.UpdateWin(credits, true, true)));
        QueueAfterSpinOperations(view, result);
    }

    /// <summary>
    /// The spin's operations in the order they show it: clear the last spin, flush the window the
    /// reels start from, spin the reels, gather the spin's flushes and stop the reels, slide
    /// shifted reels, show what the spin's features did, the replays, the jackpot, the win and the
    /// machine mastery, move the race on, then the operations after a spin.
    /// </summary>
    private void QueueSpinOperations(SimpleMachineView view, FeatureActionResult result)
    {
        Spin spin = result.Spin;
        SpinResult spinResult = spin.Result;
        SlotConfig config = view.Machine.Config;
        Queue.Enqueue(new ClearVFXInstanceOperation(view, view.SymbolVFXInstances));
        Queue.Enqueue(new ClearFlushVFXOperation(view, view.FlushVFXInstances, view.FinalFlushSpawnData));
        Queue.Enqueue(new ClearWildBurstVFXInstanceOperation(view));
        if (result.IsPrimaryMachine)
        {
            Queue.Enqueue(new HideWinsOperation(view));
        }
        if (UserManager.Instance.User.BuffManager.GetLockedReels(config.Name).Length == 0)
        {
            Queue.Enqueue(new HideRespinOperation(view));
        }
        if (config.FlushVFXConfigs != null)
        {
            Queue.Enqueue(new ShowReelStartFlushOperation(view, view.FlushVFXInstances, view.FinalFlushSpawnData));
        }
        Queue.Enqueue(new SpinAllReelsOperation(view));
        if (config.FlushVFXConfigs != null)
        {
            Queue.Enqueue(new CalculateFlushVFXOperation(view, spin, view.FinalFlushSpawnData));
        }
        Queue.Enqueue(view is HypeMachine ? new StopAllReelsHypeOperation(view) : new StopAllReelsOperation(view));
        if (spinResult.PositionShifts != null && spinResult.PositionShifts.Any(s => s != 0))
        {
            Queue.Enqueue(new SlidingSymbolOperation(view, spinResult.PositionShifts));
        }

        foreach (WildBurstDisplayMechanic burst in spinResult.DisplayMechanics.OfType<WildBurstDisplayMechanic>())
        {
            Queue.Enqueue(new ShowWildBurstOperation(view, burst));
        }
        foreach (RandomWildMultiplierDisplayMechanic multiplier in spinResult.DisplayMechanics.OfType<RandomWildMultiplierDisplayMechanic>())
        {
            Queue.Enqueue(new ShowRandomWildMultiplierOperation(view, multiplier));
        }
        Queue.Enqueue(new ShowStickyWildOperation(view));
        if (UserManager.Instance.User.BuffManager.GetLockedReels(config.Name).Length > 0)
        {
            Queue.Enqueue(new ShowRespinOperation(view));
        }

        WinningProgressiveJackpot jackpot = spinResult.Winnings.OfType<WinningProgressiveJackpot>().FirstOrDefault();
        if (jackpot != null)
        {
            Queue.Enqueue(new ShowProgressiveJackpotWinOperation(view, jackpot.JackpotType, JackpotAnimationSeconds));
            Queue.Enqueue(new DrainJackpotOperation(view, JackpotDrainSeconds));
            Queue.Enqueue(new ShowProgressiveJackpotWinDialogOperation(view));
        }

        if (spinResult.ReplayCount > 0 && spin.GetCreditsAwarded() > 0)
        {
            // The win shows in equal shares: the spin's own, then one after each replay.
            int replays = (int)spinResult.ReplayCount;
            Queue.Enqueue(new ShowReplayWinOperation(view, true, replays));
            for (int replay = 0; replay < replays; replay++)
            {
                Queue.Enqueue(new ShowReplayOperation(view));
                Queue.Enqueue(new ShowReplayWinOperation(view, true, replays));
            }
            Queue.Enqueue(new CompleteReplayWinOperation(view));
        }
        else if (spin.GetCreditsAwarded() > 0)
        {
            if (spin.BetAmount > 0 && spin.GetCreditsAwarded() / spin.BetAmount >= config.BigWinThreshold)
            {
                Queue.Enqueue(new ShowTransitionOperation(FindTransition("BigWin"), view));
            }
            else
            {
                Queue.Enqueue(new ShowStandardWinOperation(view, jackpot));
            }
            Queue.Enqueue(new ShowWinsOperation(view));
            Queue.Enqueue(new CompleteWinsOperation(view));
        }

        if (result.UpdatedMastery && MachineUI.MasteryWidget != null)
        {
            Queue.Enqueue(new LambdaOperation(MachineUI.MasteryWidget.UpdateState));
        }

        if (config.RacingConfigs != null)
        {
            Queue.Enqueue(new ShowRacingOperation(view));
            Queue.Enqueue(new ShowRacingReachedGoalOperation(view));
        }
        QueueAfterSpinOperations(view, result);
    }

    /// <summary>
    /// Moves to the next machine if it changed, then grants the spin's rocket cards and shows its
    /// challenges, mission and offers.
    /// </summary>
    private void QueueAfterSpinOperations(SimpleMachineView view, FeatureActionResult result)
    {
        if (result.ChangedMachine != null)
        {
            SimpleMachineFeature next = GetMachineViewForMachine(result.ChangedMachine);
            Queue.Enqueue(new FadeOutCurrentMachineMusicOperation(view));
            Queue.Enqueue(new ShowTransitionOperation(FindTransition("CardTransition"), view));
            Queue.Enqueue(new LambdaOperation(() => ShowView(next)));
            // The round's sticky wilds stay on its screen until the next machine shows.
            if (result.ChangedMachine == Logic.PrimaryMachine && result.CurrentView == view)
            {
                Queue.Enqueue(new ClearStickyWildOperation(view));
            }
            Queue.Enqueue(new ChangeMusicOperation(next, view.LoadAsset<AudioClip>(next.name + "Audio/Music"), 1f));
        }
        else
        {
            Queue.Enqueue(new LambdaOperation(ShowSpinState));
        }

        User user = UserManager.Instance.User;
        Queue.Enqueue(new DropRocketCardOperation(view, result.Spin, user));
        Queue.Enqueue(new ChallengeOnSpinResultOperation(view, result.Spin, user));
        Queue.Enqueue(new MissionOnCompletionOperation(view, Logic, user));
        Queue.Enqueue(new SpecialOfferOnSpinResultOperation(view, user));
    }

    /// <summary>
    /// Gives a view the feature views its machine's features need.
    /// </summary>
    private void AddFeatureViews(SimpleMachineView view)
    {
        if (view.Machine.GetFeature<LockedReelsFeature>() != null)
        {
            view.gameObject.AddComponent<LockedReelsFeatureView>();
        }
        if (!string.IsNullOrEmpty(view.Machine.Config.StickyPattern))
        {
            view.gameObject.AddComponent<StickyWildsFeatureView>();
        }
        if (view.Machine.Config.WildBurstOptions != null)
        {
            view.gameObject.AddComponent<WildBurstFeatureView>().BurstTransition = FindTransition("WildBurst");
        }
        if (view.Machine.Config.RandomWildMultiplierOptions != null)
        {
            RandomWildMultiplierFeatureView multiplier = view.gameObject.AddComponent<RandomWildMultiplierFeatureView>();
            multiplier.Banner = new GameObject("WildMultiplierBanner");
            multiplier.Banner.transform.SetParent(view.transform, false);
            multiplier.MultiplierText = MakeChild<tk2dTextMesh>(multiplier.Banner.transform, "WildMultiplier");
            multiplier.Banner.SetActive(false);
        }
        if (view.Machine.GetFeature<RacingFeature>() != null)
        {
            view.gameObject.AddComponent<RacingFeatureView>().ProgressText = MakeChild<tk2dTextMesh>(view.transform, "RaceProgress");
            RacingFeatureDialogView dialog = view.gameObject.AddComponent<RacingFeatureDialogView>();
            dialog.EndGoalReachedDialog = new GameObject("RaceGoalDialog");
            dialog.EndGoalReachedDialog.transform.SetParent(view.transform, false);
            dialog.PlacementText = MakeChild<tk2dTextMesh>(dialog.EndGoalReachedDialog.transform, "Placement");
            dialog.CollectButton = MakeChild<tk2dUIItem>(dialog.EndGoalReachedDialog.transform, "Collect");
            dialog.EndGoalReachedDialog.SetActive(false);
        }
    }

    private static T MakeChild<T>(Transform parent, string name) where T : Component
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent, false);
        return child.AddComponent<T>();
    }

    private void ShowView(SimpleMachineFeature view)
    {
        foreach (SimpleMachineFeature other in m_views.Concat<SimpleMachineFeature>(m_bonusViews))
        {
            other.gameObject.SetActive(other == view);
        }
        // A bonus game shows over the reel machine that it was reached from, with no spin yet.
        CurrentBonusView = view as BonusMachineView;
        if (CurrentBonusView != null)
        {
            CurrentBonusView.LastSpinResult = null;
        }
        CurrentView = view as SimpleMachineView ?? CurrentView;
        ShowSpinState();
    }

    /// <summary>
    /// The spin button shows the free spins left while a free-spins machine is up.
    /// </summary>
    private void ShowSpinState()
    {
        if (MachineUI == null || MachineUI.BottomUI == null || MachineUI.BottomUI.InfoText == null)
        {
            return;
        }

        if (Logic.IsInFreeSpin())
        {
            double left = UserManager.Instance.User.GetResource(Logic.CurrentMachine.GetBetResourceName()).Count;
            MachineUI.BottomUI.SetSpinButtonState("freespin", left.ToString());
        }
        else
        {
            MachineUI.BottomUI.SetSpinButtonState(UI.IsAutoSpinning ? "autospin" : "default");
        }
    }

    private void OnBetChanged(double previous, double bet, bool hasLower, bool hasHigher)
    {
        if (MachineUI != null && MachineUI.BottomUI != null)
        {
            MachineUI.BottomUI.UpdateBetDisplay(Util.CreditFormat(bet, false, false, Util.DecimalFormat.NoDecimals));
        }
    }
}
