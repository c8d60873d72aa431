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
/// player auto-spins, or a secondary machine (free spins) is up, the next spin starts as soon as
/// the queue is done.
/// </summary>
public class SimpleMachineRoot : MonoBehaviour
{
    /// <summary>
    /// How a machine-specific UI may scale and place the machine on the screen.
    /// </summary>
    public class ScaleOptions
    {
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

    /// <summary>
    /// How far the machine moves up while a challenge bar shows under it.
    /// </summary>
    public float ChallengeShift = 0.5f;

    private readonly List<SimpleMachineView> m_views = new List<SimpleMachineView>();

    public SimpleSound Sound { get; private set; }

    public SlotLogic Logic { get; private set; }

    public CrossFeatureStateContainer CFStateContainer { get; private set; }

    public MachineOperationQueue Queue { get; private set; }

    public SimpleMachineView CurrentView { get; private set; }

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
        CFStateContainer = new CrossFeatureStateContainer();
        Queue = new MachineOperationQueue();

        SlotConfig config = ConfigManager.Instance.LoadSlotConfig(MachineName);
        Logic = new SlotLogic(this, config, ConfigManager.Instance.LoadSecondaryConfigs(MachineName));
        Logic.OnBetChange += OnBetChanged;
        Logic.OnBetChangedAutomatically += OnBetChanged;

        foreach (ISlotMachine machine in new[] { Logic.PrimaryMachine }.Concat(Logic.SecondaryMachines).Where(m => m.Config != null))
        {
            GameObject viewObject = new GameObject(machine.Config.Name);
            viewObject.transform.SetParent(transform, false);
            SimpleMachineView view = viewObject.AddComponent<SimpleMachineView>();
            view.Init(this, machine, ArtSet);
            view.IsProgressive = IsProgressive;
            m_views.Add(view);
        }
        MachineUI.Init(this);
        ShowView(m_views[0]);
        PlayMachineMusic(CurrentView.LoadAsset<AudioClip>(MachineName + "Audio/Music"), 0f, null, true);
    }

    private void Update()
    {
        IdleElapsedTime += Time.deltaTime;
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
        return m_views.FirstOrDefault(v => v.Machine == machine);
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

    private bool ShouldSpinByItself()
    {
        return Logic != null && (UI.IsAutoSpinning || Logic.ShouldAutoSpin());
    }

    private void StartSpin()
    {
        if (!Logic.CanSpin())
        {
            UI.StopAutoSpin();
            return;
        }

        Logic.FreeSpin = Logic.IsInFreeSpin();
        SimpleMachineView view = CurrentView;
        FeatureActionResult result = Logic.Spin();
        result.CurrentView = view;
        view.LastSpinResult = result;
        view.AutoSpinHint = false;
        QueueSpinOperations(view, result);
    }

    /// <summary>
    /// The spin's operations in the order they show it: clear the last spin, spin and stop the
    /// reels, slide shifted reels, show the win, then move to the next machine if it changed.
    /// </summary>
    private void QueueSpinOperations(SimpleMachineView view, FeatureActionResult result)
    {
        Spin spin = result.Spin;
        Queue.Enqueue(new ClearVFXInstanceOperation(view, view.SymbolVFXInstances));
        if (result.IsPrimaryMachine)
        {
            Queue.Enqueue(new HideWinsOperation(view));
        }
        Queue.Enqueue(new SpinAllReelsOperation(view));
        Queue.Enqueue(new StopAllReelsOperation(view));
        if (spin.Result.PositionShifts != null && spin.Result.PositionShifts.Any(s => s != 0))
        {
            Queue.Enqueue(new SlidingSymbolOperation(view, spin.Result.PositionShifts));
        }

        if (spin.GetCreditsAwarded() > 0)
        {
            if (spin.BetAmount > 0 && spin.GetCreditsAwarded() / spin.BetAmount >= view.Machine.Config.BigWinThreshold)
            {
                Queue.Enqueue(new ShowTransitionOperation(FindTransition("BigWin"), view));
            }
            else
            {
                Queue.Enqueue(new ShowStandardWinOperation(view));
            }
            Queue.Enqueue(new ShowWinsOperation(view));
            Queue.Enqueue(new CompleteWinsOperation(view));
        }

        if (result.ChangedMachine != null)
        {
            SimpleMachineView next = (SimpleMachineView)GetMachineViewForMachine(result.ChangedMachine);
            Queue.Enqueue(new FadeOutCurrentMachineMusicOperation(view));
            Queue.Enqueue(new ShowTransitionOperation(FindTransition("CardTransition"), view));
            Queue.Enqueue(new LambdaOperation(() => ShowView(next)));
            Queue.Enqueue(new ChangeMusicOperation(next, next.LoadAsset<AudioClip>(next.Machine.Config.Name + "Audio/Music"), 1f));
        }
        else
        {
            Queue.Enqueue(new LambdaOperation(ShowSpinState));
        }
    }

    private void ShowView(SimpleMachineView view)
    {
        foreach (SimpleMachineView other in m_views)
        {
            other.gameObject.SetActive(other == view);
        }
        CurrentView = view;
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
