using UnityEngine;
using Engine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

/// <summary>
/// Start all the reels spinning to start a new spin. Can be skipped by jumping to full speed.
/// </summary>
public class SpinAllReelsOperation : MachineViewOperation
{
    private const float ACCELERATION_STEP = 0.05f;

    public float Speed { get; set; }

    public float AccelerationSeconds { get; set; }

    public float DelayBetweenReels { get; set; }

    public bool DisableSound { get; set; }

    public Action<SimpleReelView> OnReelSpun { get; set; }

    // specify which spin audio index to play, particularly if this is a secondary machine.
    public int SpinSoundIndex { get; set; }

    List<Coroutine> RunningCoroutines { get; set; }

    /// <summary>
    /// Turbo mode multiplies the speed by 1.5, so the default 2.0 becomes 3.0.
    /// </summary>
    public SpinAllReelsOperation(SimpleMachineView view, float speed = 2.0f, float accelerationSeconds = 0.0f, float delayBetweenReels = 0f)
        : base(view)
    {
        Speed = speed;
        if (view.Root.IsTurboModeEnabled())
        {
            Speed = speed * 1.5f;
        }
        AccelerationSeconds = accelerationSeconds;
        Skippable = true;
        SpinSoundIndex = -1;
        DelayBetweenReels = delayBetweenReels;

        // Accelerations at or below a single 0.05 s step are treated as instant.
        if (AccelerationSeconds <= ACCELERATION_STEP)
            AccelerationSeconds = 0;
    }

    protected override IEnumerator Process()
    {
        // If previous spins buffered any reel shifts, finish them now instantly.
        LockedReelsFeatureView lockedReelsView = View.GetComponent<LockedReelsFeatureView>();
        if (lockedReelsView != null)
        {
            // Buffered shifts from earlier spins are finished before any reel starts moving.
            lockedReelsView.CompleteEndVFXEarly();
            
            DisableSound = lockedReelsView.DisableDefaultReelSpinSoundDuringRespin;
        }
        
        // Play reel spinning sound
        if (!DisableSound)
        {
            View.Root.Sound.Play(Sound.ReelSpin, false, SpinSoundIndex);
        }
        
        View.Root.ResetMusicIdle();

        if (AccelerationSeconds == 0)
        {
            SpinReels(Speed);
        }
        else
        {
            RunningCoroutines = new List<Coroutine>();

            // Have every reel spin at varying times and speeds
            for (int i = 0; i < View.Reels.Count; i++)
            {
                if (WasSkipped)
                    break;

                RunningCoroutines.Add(UnityRunner.Instance.StartCoroutine(SpinReelWithAcceleration(i)));

                // Support a stagger between reels after either spin button or space is pushed
                if (DelayBetweenReels > 0)
                {
                    // Uses wall-clock time, not frames, so the stagger stays steady; a skip ends
                    // the wait early.
                    var stopTime = DateTime.Now + TimeSpan.FromSeconds(DelayBetweenReels);
                    while (DateTime.Now < stopTime)
                    {
                        if (WasSkipped)
                            break;
                        yield return null;
                    }
                }
            }

            // The operation lasts until the last reel's ramp is done, as completing it stops the
            // ramps; a skip ends the wait.
            var rampEnd = DateTime.Now + TimeSpan.FromSeconds(AccelerationSeconds);
            while (DateTime.Now < rampEnd && !WasSkipped)
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// Ramps speed linearly in 0.05 s steps; 0.2 s gives 4 steps at 25%, 50%, 75% and 100% of
    /// Speed.
    /// </summary>
    IEnumerator SpinReelWithAcceleration(int reelIndex)
    {
        // A whole number of steps, so the last one reaches Speed: 0.12 s gives 3 steps.
        var accelerateTimes = (float)Math.Ceiling(AccelerationSeconds / ACCELERATION_STEP);

        for (int i = 0; i < accelerateTimes; ++i)
        {
            if (!WasSkipped)
            {
                SpinSingleReel(reelIndex, Speed * ((i + 1.0f) / accelerateTimes));
                yield return new WaitForSeconds(ACCELERATION_STEP);
            }
            else
                break;
        }
    }

    private void SpinReels(float speed)
    {
        for (int i = 0; i < View.Reels.Count; i++)
        {
            SpinSingleReel(i, speed);
        }
    }

    /// <summary>
    /// Locked-reel buffs decide whether this reel spins. A locked reel is held still so it does not
    /// visibly spin down.
    /// </summary>
    private void SpinSingleReel(int reelIndex, float speed)
    {
        bool spinAllowed = true;
        var lockedReelBuffs = UserManager.Instance.User.BuffManager.GetLockedReels(View.Machine.Config.Name);
        if (lockedReelBuffs.Length > 0)
        {
            var buff = lockedReelBuffs.FirstOrDefault(b => b.ReelIndex == reelIndex);
            if (buff != null)
            {
                // For Square Multi-Sticky and Hype machines I DO refer to the LockedReelsFeature for timing this.
                // These machines as of this moment allow the buffs to be removed on the last spin and spin down
                // the reel and the lock state on the client is on a different spin tick.
                var lockedReelsFeature = View.Machine.GetFeature<LockedReelsFeature>();
                if (lockedReelsFeature != null)
                {
                    View.AutoSpinHint = buff.TurnsRemaining > 0;

                    // Multi-sticky respins remove the reel that's locked early so it looks like it's spinning down
                    // Only do this if the buff's TurnsRemaining has started removing buffs using the number of starting picks
                    if (lockedReelsFeature.IsReelLocked(reelIndex) && buff.TurnsRemaining != buff.TotalTurns)
                    {
                        spinAllowed = false; 
                    }
                }
                else if (View.Machine.Config.StickyPattern == "MultiStickyRespin")
                {
                    // For multi-sticky machines, allow the reels to buffer instantly after buffing.
                    // Otherwise the reel will visibly stop on their buffered position after the first
                    // spin after buffing to enable their buffered expansion.
                    if ((buff.TurnsRemaining < buff.TotalTurns - 1 && buff.ReelIndex == reelIndex) || buff.IsForcedLocked)
                    {
                        spinAllowed = false;
                    }
                }
                else
                {
                    // For square sticky machines, the reels get unlocked on the last spin, so we don't want to have
                    // to reels spin for that last spin, because they spin down.  So we check the trunsRemaining and if
                    // the reel is the one that has the last turn remaining then we just show the autospin lock, and 
                    // don't spin the reel.
                    spinAllowed = false;
                    View.AutoSpinHint = buff.TurnsRemaining > 0;

                    if (buff.TurnsRemaining < buff.TotalTurns - 1)
                    {
                        // Returns without spinning once the buff has progressed past its first
                        // turn.
                        return;
                    }
                    
                    spinAllowed = true;
                }
            }
        }

        if (spinAllowed == true)
        {
            View.Reels[reelIndex].Spin(speed, View.LastSpinResult.Spin);
            if (OnReelSpun != null)
            {
                OnReelSpun(View.Reels[reelIndex]);
            }
        }
    }

    protected override void OnSkippedOrCompleted()
    {
        // Stops the ramps before spinning everything at full speed, so no ramp step lowers the
        // speed afterwards.
        if (RunningCoroutines != null)
        {
            foreach (var coroutine in RunningCoroutines)
            {
                UnityRunner.Instance.StopCoroutine(coroutine);
            }
            RunningCoroutines = null;
        }

        // The reels are spun again at full Speed after the acceleration coroutines stop.
        SpinReels(Speed);
    }
}
