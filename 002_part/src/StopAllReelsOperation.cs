/*
 * Stops the reels of a slot spin one after another as a multi-frame operation. Process attaches a
 * stop handler to every reel, then tells each reel in turn to stop at the spin's final position.
 * Between stop commands it waits on a wall-clock deadline that anticipation can lengthen, and that
 * super symbols, a full wild-burst reel or a skip can cut short. Each reel's handler plays stop or
 * anticipation sounds, runs an optional bounce curve, then spawns highlight, anticipation, flush,
 * mission and tall-symbol effects. A shared counter completes the operation once every reel has
 * reported, and spawned effects are cleared on skip or completion.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Engine;
using UnityEngine;

/// <summary>
/// Stops all reels
/// </summary>
public class StopAllReelsOperation : MachineViewOperation
{
    /// <summary>
    /// Pairs a reel symbol view, hidden while highlighted, with the animated instance shown in its
    /// place, so ClearHighlightedBonusSymbols can reactivate the one and destroy the other.
    /// </summary>
    public class HighlightedBonusSymbol
    {
        public SimpleSymbol Symbol { get; set; }
        public GameObject Instance { get; set; }
    }

    /// <summary>
    /// At most one reel-wide anticipation effect exists at a time, because ClearReelAnticipation
    /// runs before each new one is instantiated.
    /// </summary>
    protected GameObject AnticipationReelInstance;
    /// <summary>
    /// Set after the first anticipation-symbol spawn; from then on each reel only spawns effects
    /// for its own anticipated positions instead of every qualifying position up to that reel.
    /// </summary>
    protected bool HasSpawnedAnticipationVFX;

    /// <summary>
    /// Per-symbol anticipation effects, all destroyed together by ClearAnticipation.
    /// </summary>
    protected List<GameObject> AnticipationInstances = new List<GameObject>();
    /// <summary>
    /// Filled by DoPostStopAnimations and emptied by ClearHighlightedBonusSymbols, which restores
    /// each hidden symbol.
    /// </summary>
    protected List<HighlightedBonusSymbol> HighlightedBonusSymbols = new List<HighlightedBonusSymbol>();
    protected List<GameObject> MissionCollectVFXs = new List<GameObject>();

    /// <summary>
    /// For VFX spawned on reel 1 that should appear in front of future reels
    /// </summary>
    private const float SPAWN_Z = -5.0f;
    /// <summary>
    /// Depth applied per unit of a symbol's highest payout; being negative, a bigger payout gives a
    /// more negative local z, e.g. payout 100 gives -0.01 and payout 5 gives -0.0005.
    /// </summary>
    private const float Z_PRIORITY_AMOUNT = -0.0001f;

    /// <summary>
    /// Becomes true when the second-to-last reel has stopped; only after that does Skip also set
    /// the view's AutoSpinHint.
    /// </summary>
    private bool ReadyForNextSpinOnSkip;

    /// <summary>
    /// Constructor
    /// </summary>
    public StopAllReelsOperation(SimpleMachineView view, float secondsBetweenStops=0.5f) : base(view)
    {
        BlocksUIActions = true;
        HighlightBonusSymbols = true;
        // Completion is driven here rather than automatically: Complete is called when there is no
        // spin or reel to stop, or when the last reel has reported.
        AutoComplete = false;
        Skippable = false;
        StopTimeSeconds = secondsBetweenStops;

        /// If turbo mode is enabled, set a shorter wait time between reel stops
        if (view.Root.IsTurboModeEnabled())
        {
            // Turbo mode divides the gap by three, e.g. the default 0.5 seconds becomes about
            // 0.167 seconds.
            StopTimeSeconds = secondsBetweenStops / 3f;
        }
        
        // Created per operation and used on each reel stop to spawn flush symbol effects.
        FlushVFXHelper = new FlushVFXComponent();
    }

    /// <summary>
    /// When set, each stopped reel follows this curve before its post-stop work runs, unless the
    /// reel or the locked-reels feature bypasses the bounce.
    /// </summary>
    public AnimationCurve StopCurve { get; set; }

    protected bool HighlightBonusSymbols { get; set; }

    /// <summary>
    /// Invoked once during cleanup and then set to null, so a repeated cleanup cannot call it
    /// twice.
    /// </summary>
    public Action OnReelsStopped { get; set; }

    /// <summary>
    /// Gap between consecutive stop commands, measured against NextStopTime.
    /// </summary>
    protected float StopTimeSeconds { get; set; }

    /// <summary>
    /// Set by Skip; it ends every wait in Process, blocks new reel anticipation effects and limits
    /// the stop sound to the first reel that reports afterwards.
    /// </summary>
    protected bool QuickStop { get; set; }

    /// <summary>
    /// Wall-clock deadline that Process polls once per resumption; DateTime.Now is used, so timing
    /// does not follow the engine's time scale.
    /// </summary>
    protected DateTime NextStopTime { get; set; }

    protected bool PlayedQuickStopSoundOnce { get; set; }

    private FlushVFXComponent FlushVFXHelper { get; set; }
    /// <summary>
    /// Counts reels whose bounce, or immediate post-stop work, has finished; completion fires when
    /// it equals View.Reels.Count.
    /// </summary>
    private int ReelStopCount { get; set; }

    /// <summary>
    /// Runs across frames: each yield return null hands control back until the operation is
    /// resumed. Reels are stopped left to right, and the operation completes only through
    /// OnAllReelsStopped, not when this method ends.
    /// </summary>
    protected override IEnumerator Process()
    {
        /// Local copy
        Spin spin = View.LastSpinResult.Spin;

        // With no spin or no reels, the listeners are never attached, so OnReelStopped never runs
        // and the operation completes here.
        if (spin == null || View.Reels.Count == 0)
        {
            Debug.LogError("Unable to stop reels. Unknown reel or stop position");
            Complete();
            yield break;
        }

        // Listeners go on before the first StopAt, so a reel that reports its stop straight away
        // is still counted; a reel never counted would leave the operation unfinished.
        SetupReelListeners();

        // Deadline for the first gap: reel 0 is told to stop at once, and reel 1 is not told until
        // this passes.
        NextStopTime = DateTime.Now + TimeSpan.FromSeconds(StopTimeSeconds);

        AnticipationResults anticipation = spin.Result.AnticipationResults;
        // Defaults used when UXData is missing or holds a non-positive value; e.g. an
        // AnticipationSpeed of 0 keeps 1.4.
        float anticipationSpeed = 1.4f;
        float anticipationTime = 1f;
        if (View.UXData != null)
        {
            if (View.UXData.AnticipationSpeed > 0f)
            {
                anticipationSpeed = View.UXData.AnticipationSpeed;
            }
            if (View.UXData.AnticipationTime > 0f)
            {
                anticipationTime = View.UXData.AnticipationTime;
            }
        }

        // Locked on anticipation can be handled more easily here
        bool lockedReelEvent = this.IsLockedReelEvent();
        // Broader than lockedReelEvent: with DisableAnticipationDuringRespin on, any buff with
        // turns remaining turns anticipation off for the whole spin, whether or not that reel is
        // part-way through its turns.
        LockedReelsFeatureView lockedReelsView = this.View.gameObject.GetComponent<LockedReelsFeatureView>();
        bool disableAnticipation = false;
        
        if (lockedReelsView != null && lockedReelsView.DisableAnticipationDuringRespin)
        {
            List<LockedReelBuff> reelBuffs = lockedReelsView.MachineFeature.GetLockedReelBuffs(UserManager.Instance.User);

            foreach (LockedReelBuff reelBuff in reelBuffs)
            {
                if (reelBuff.TurnsRemaining > 0)
                {
                    disableAnticipation = true;
                    break;
                }
            }
        }

        // Each pass sends one reel its stop position, optionally prepares the next reel's
        // anticipation, waits out the deadline, starts a new deadline, and may clear it for
        // super-symbol reels.
        for (int reelIndex = 0; reelIndex < View.Reels.Count; ++reelIndex)
        {
            SimpleReelView reel = View.Reels[reelIndex];
            // FinalPositions is indexed in step with View.Reels, one entry per reel.
            reel.StopAt(spin.Result.FinalPositions[reelIndex]);
            // Burst points are matched with reelIndex + 1, so their X is one-based here. When the
            // count reaches VisibleSymbolsPerReel, e.g. 3 points on a 3-high reel, continue skips
            // anticipation, the wait and the deadline reset, so the next reel is stopped in the
            // same resumption.
            if (View.GetComponent<WildBurstFeatureView>() != null)
            {
                List<Point> burstPoints = View.GetComponent<WildBurstFeatureView>().WildBurstVFXPoints;
                int burstsOnReel = 0;
                for (int i = 0; i < burstPoints.Count; ++i)
                {
                    if (reelIndex + 1 == burstPoints[i].X)
                        burstsOnReel++;
                }

                if (burstsOnReel >= View.Machine.Config.VisibleSymbolsPerReel) { continue; }
            }
            // Anticipation only ever targets the reel after the one just told to stop, and is off
            // whenever either locked-reel check applies.
            if (anticipation != null && anticipation.Reels.Count > 0 && !lockedReelEvent && !disableAnticipation)
            {
                int nextReelIndex = reelIndex + 1;
                // anticipation.Reels holds zero-based reel indices, since they index View.Reels
                // directly; the bounds check guards the last reel.
                if (anticipation.Reels.Contains(nextReelIndex) && nextReelIndex < View.Reels.Count)
                {
                    SimpleReelView nextReel = View.Reels[nextReelIndex];

                    /// Wait before scaling speed and showing VFX
                    NextStopTime = DateTime.Now + TimeSpan.FromSeconds(StopTimeSeconds);
                    while (!QuickStop && DateTime.Now < NextStopTime)
                    {
                        yield return null;
                    }

                    /// Adjust speed of the anticipated reel
                    nextReel.ScaleSpeed(anticipationSpeed, false);

                    /// This check needs to be inside - Quickstop can change mid-anticipation
                    if (!QuickStop)
                    {
                        // The view's own prefab is preferred; the loaded asset is only the
                        // fallback.
                        GameObject anticipationReelVfxPrefab = View.ReelAnticipationPrefab;
                        if (anticipationReelVfxPrefab == null)
                        {
                            anticipationReelVfxPrefab = View.LoadAsset<GameObject>("VFX_Reel_Anticipation");
                        }

                        // No effect is created once IsDone is set, so nothing new appears after
                        // the operation has finished.
                        if (anticipationReelVfxPrefab != null && !IsDone)
                        {
                            // The previous reel effect is destroyed first, so only the newest
                            // anticipated reel shows one.
                            ClearReelAnticipation();
                            AnticipationReelInstance = Util.InstantiateOnParent(anticipationReelVfxPrefab, nextReel.transform);

                            // The colour override tints only the first tk2dSlicedSprite found
                            // under the new instance.
                            if (View.Root.AnticipationColorOverride.HasValue && AnticipationReelInstance != null)
                            {
                                tk2dSlicedSprite slicedSprite = AnticipationReelInstance.GetComponentInChildren<tk2dSlicedSprite>();
                                if (slicedSprite != null)
                                {
                                    slicedSprite.color = View.Root.AnticipationColorOverride.Value;
                                }
                            }
                        }

                        /// Anticipation spin has disabled the sound
                        if (!View.Machine.Config.AnticipationSpinDisabled)
                        {
                            if (!View.Root.DisableDefaultAnticipationSound)
                            {
                                View.Root.Sound.Play("AnticipationBuildup", false, true);
                            }

                            /// Extend the wait before the anticipated reel stops
                            NextStopTime = DateTime.Now + TimeSpan.FromSeconds(anticipationTime);
                        }
                    }
                }
                else
                {
                    // A next reel that is not anticipated removes any reel effect still showing
                    // from an earlier one.
                    ClearReelAnticipation();
                }
            }


            // wait before stopping the next one
            while (!QuickStop && DateTime.Now < NextStopTime)
            {
                yield return null;
            }

            // The new deadline starts after the wait, so each gap runs from when the reel was
            // handled; under QuickStop every wait ends at once and all remaining reels stop in one
            // resumption.
            NextStopTime = DateTime.Now + TimeSpan.FromSeconds(StopTimeSeconds);
            // For each super symbol, minRight and maxRight are the first and last layout indices
            // with stops. If reelIndex + 1 lies in [minRight, maxRight + Size - 1), the deadline
            // is set to now. Example: minRight 1, maxRight 3, Size 2 means reels 0 to 2 are
            // followed by no wait, while reel 3 waits normally.
            if (View.Machine.Config.SuperSymbols != null && View.Machine.Config.SuperSymbols.Count > 0)
            {
                foreach (SuperSymbol ss in View.Machine.Config.SuperSymbols)
                {
                    int minRight = -1;
                    int maxRight = -1;
                    for (int i = 0; i < ss.ReelWeights.Count; ++i)
                    {
                        WeightedReelLayout reelWeight = ss.ReelWeights[i];
                        // Only layouts with a positive stop total count toward the range.
                        int totalStops = reelWeight.GetTotalStops(0.0);
                        if (totalStops > 0)
                        {
                            if (minRight == -1)
                                minRight = i;
                            maxRight = i;
                        }
                    }

                    if (minRight != -1 && reelIndex + 1 >= minRight && reelIndex + 1 < (maxRight + ss.Size - 1))
                    {
                        NextStopTime = DateTime.Now;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sets up the listeners for when reels stop (normal stop or interrupted)
    /// </summary>
    public void SetupReelListeners()
    {
        // Each handler removes itself when its reel stops, so one call per operation counts every
        // reel exactly once.
        for (int reelIndex = 0; reelIndex < View.Reels.Count; ++reelIndex)
        {
            View.Reels[reelIndex].OnReelStopped += OnReelStopped;
        }
    }

    /// <summary>
    /// Skips the reel stops and stops all reels immediately
    /// </summary>
    public override bool Skip()
    {
        // Skip does not complete the operation itself; the reels, now stopped without waits, still
        // report through OnReelStopped, and OnAllReelsStopped calls Complete.
        QuickStop = true;

        if (ReadyForNextSpinOnSkip)
        {
            View.AutoSpinHint = true;
        }

        return false;
    }

    /// <summary>
    /// Cleans up the operation, this is called on both Skip or normal stops
    /// </summary>
    protected override void OnSkippedOrCompleted()
    {
        /// Ensure VFX is cleaned up
        ClearAnticipation();
        // These clears also run in OnAllReelsStopped; repeating them does nothing more, because
        // each empties its list and nulls the reel effect.
        ClearHighlightedBonusSymbols();

        // Priority Z VFX
        foreach (SimpleReelView reel in View.Reels)
        {
            // Depth ordering is applied to every reel after the highlight clear has reactivated
            // hidden symbols.
            SymbolZOrderingBasedOnPayout(reel);
        }
        // Priority Z VFX - end

        /// Call stopped 
        if (OnReelsStopped != null)
        {
            OnReelsStopped();
            OnReelsStopped = null;
        }
    }

    /// <summary>
    /// Handles a reel has stopped
    /// </summary>
    protected virtual void OnReelStopped(SimpleReelView reelView)
    {
        /// Unsubscribe from self
        reelView.OnReelStopped -= OnReelStopped;

        /// Play the stop sound
        bool playedAnticipationSound = PlayReelStopSound(reelView);
        // Hit sounds are skipped when an anticipation sound played. Under QuickStop every report
        // after the first also returns true, so those reels play no hit sound either.
        if (playedAnticipationSound == false)
        {
            PlaySymbolHitSound(reelView);
        }

        /// Do post animations once the reel has stopped
        Action onBouncingDone = () => {
            // ReelStopCount rises only here, so completion waits for the last reel's bounce to
            // finish, not just its stop.
            DoPostStopAnimations(reelView);

            /// End the operation if all reels are stopped
            ReelStopCount += 1;
            // Equality works because each reel unsubscribes itself and so reports at most once.
            if (ReelStopCount == View.Reels.Count)
            {
                OnAllReelsStopped();
            }
        };

        /// Run bouncing animations
        if (StopCurve == null || IsReelViewLocked(reelView) || View.LockedReelsFeature() == true)
        {
            // The bounce is skipped when there is no curve, when this reel is part-way through a
            // lock buff, or when the locked-reels feature is active.
            onBouncingDone();
        }
        else if (StopCurve != null)
        {
            reelView.FollowCurve(StopCurve, onBouncingDone);
        }

        // Uses the view's ReelIndex against Config.ReelCount; e.g. with 5 reels, the reel with
        // ReelIndex 3 arms the auto-spin hint.
        if (reelView.ReelIndex == View.Machine.Config.ReelCount - 2)
        {
            ReadyForNextSpinOnSkip = true;
        }

        // Priority Z VFX
        SymbolZOrderingBasedOnPayout(reelView);
        // Priority Z VFX
    }

    // Priority Z VFX
    private void SymbolZOrderingBasedOnPayout(SimpleReelView reelView)
    {
        // Make game object to store payouts for easy symbol checking
        Dictionary<string, double> symbolPayouts = new Dictionary<string, double>();

        // Keeps the highest payout per symbol name, e.g. payouts of 5, 20 and 50 for one symbol
        // leave 50, giving z -0.005. The table is rebuilt on every call: once per reel stop and
        // once per reel during cleanup.
        foreach (Payout payout in View.Machine.Config.Payouts)
        {
            if (symbolPayouts.ContainsKey(payout.Symbol.Name))
            {
                if (payout.Amount > symbolPayouts[payout.Symbol.Name])
                {
                    symbolPayouts[payout.Symbol.Name] = payout.Amount;
                }
            }
            else
            {
                symbolPayouts.Add(payout.Symbol.Name, payout.Amount);
            }
        }

        string symbolName;
        List<SimpleSymbol> symbolViews = reelView.GetSymbolViews();
        for (int i = 0; i < symbolViews.Count; i++)
        {
            symbolName = symbolViews[i].Symbol.Name;
            // Symbols with no payout keep their depth; the others keep x and y and take only the
            // new z.
            if (symbolPayouts.ContainsKey(symbolName))
            {
                // update symbol's z depth
                Vector3 pos = symbolViews[i].transform.localPosition;
                symbolViews[i].transform.localPosition
                    = new Vector3(pos.x, pos.y, (float)symbolPayouts[symbolName] * Z_PRIORITY_AMOUNT);
            }
        }
    }
    // Priority Z VFX - end

    private void PlaySymbolHitSound(SimpleReelView reelView)
    {
        // Each distinct symbol's hit sound plays at most once per reel, checked row by row over
        // the visible height.
        int reelIndex = View.Reels.IndexOf(reelView);
        List<SimpleSymbol> symbols = reelView.GetSymbolViews();
        HashSet<Symbol> playedSymbols = new HashSet<Symbol>();
        for (int visibleIndex = 0; visibleIndex < reelView.VisibleSymbolHeight; ++visibleIndex)
        {
            // Views are found by their VisibleIndex rather than by position in the list.
            SimpleSymbol symbolView = symbols.FirstOrDefault(s => s.VisibleIndex == visibleIndex);
            if (symbolView != null && symbolView.Symbol.HasHitSounds && !playedSymbols.Contains(symbolView.Symbol))
            {
                // The first payline's disabled mask is read only when there is more than one
                // payline; it is indexed [reel][row], and true marks a disabled cell.
                if (View.Machine.Config.Paylines.Count > 1)
                {
                    MachineMask mask = View.Machine.Config.Paylines[0].DisabledMask;
                    if (mask != null && mask[reelIndex][visibleIndex])
                    {
                        /// Symbol/reel is disabled 
                        continue;
                    }
                }

                IEnumerable<Payout> payouts = Config.Payouts.Where(p => p.GetMatchingSymbols().Contains(symbolView.Symbol));
                // The sound plays only if at least one payout using the symbol could still be
                // completed.
                bool possibleToMatch = (payouts.FirstOrDefault(p => IsPossibleInRemainingReels(p, reelIndex, symbolView.Symbol)) != null);
                if (possibleToMatch)
                {
                    string hitSound = symbolView.Symbol.HitSound;
                    View.PlayMachineAudio(View.Machine.Config.Name, hitSound, string.Empty, false);
                    playedSymbols.Add(symbolView.Symbol);
                }
            }
        }
    }

    /// <summary>
    /// Counts earlier reels whose result contains the symbol, plus this and later reels whose
    /// layout contains it anywhere, and compares the sum with payout.Count. It counts reels, not
    /// adjacency. Example: the symbol landed on reels 0 and 1 and the layouts of reels 2 and 4
    /// contain it, so 2 + 2 = 4, which meets a count of 3.
    /// </summary>
    private bool IsPossibleInRemainingReels(Payout payout, int currentReelIndex, Symbol symbol)
    {
        MachineSymbols machineSymbols = View.LastSpinResult.Spin.Result.MachineSymbols;

        /// Count matching symbols to the left
        int consecutiveLeft = 0;
        for (int reelIndex = 0; reelIndex < currentReelIndex; ++reelIndex)
        {
            if (machineSymbols[reelIndex].FirstOrDefault(s => s == symbol) != null)
            {
                consecutiveLeft += 1;
            }
        }

        /// Count matching symbols in remaining reels
        int consecutiveRight = 0;
        for (int reelIndex = currentReelIndex; reelIndex < Config.ReelCount; ++reelIndex)
        {
            WeightedReelLayout layout = Config.Layout[reelIndex];
            WeightedSymbol ws = layout.FirstOrDefault(s => s.Symbol == symbol);
            if (ws != null)
            {
                consecutiveRight += 1;
            }
        }

        return ((consecutiveLeft + consecutiveRight) >= payout.Count);
    }

    /// <summary>
    /// Returns early when highlighting is off or the operation is done. Otherwise it spawns stop
    /// effects, then swaps each visible symbol that has an anticipation animation for an animated
    /// instance.
    /// </summary>
    private void DoPostStopAnimations(SimpleReelView reelView)
    {
        if (!HighlightBonusSymbols)
        {
            return;
        }

        if (IsDone)
        {
            return;
        }

        TrySpawnSymbolsOnStop(reelView);

        /// Handle symbol highlights
        for (int visibleSymbolIndex = 0; visibleSymbolIndex < reelView.VisibleSymbolHeight; ++visibleSymbolIndex)
        {
            SimpleSymbol simpleSymbol = reelView.GetSymbolAtIndex(visibleSymbolIndex);

            if (!string.IsNullOrEmpty(simpleSymbol.Symbol.AnticipationAnimation))
            {
                GameObject instance = CreateAnimatedSymbol(simpleSymbol.Symbol, simpleSymbol.transform.parent);

                if (instance != null)
                {
                    // The vertical offset comes from CalculateSymbolOffset for this piece's
                    // TotalPieces and SubPiecePosition, and is added to the symbol's local y.
                    float yOffset = simpleSymbol.CalculateSymbolOffset(simpleSymbol.WeightedSymbol.TotalPieces, simpleSymbol.WeightedSymbol.SubPiecePosition);

                    Vector3 pos = simpleSymbol.transform.localPosition;
                    pos.y += yOffset;
                    instance.transform.localPosition = pos;

                    // The original stays hidden until ClearHighlightedBonusSymbols reactivates it.
                    simpleSymbol.gameObject.SetActive(false);

                    HighlightedBonusSymbols.Add(new HighlightedBonusSymbol()
                    {
                        Instance = instance,
                        Symbol = simpleSymbol
                    });
                }
            }
        }
    }

    /// <summary>
    /// Stops the spin sound, destroys anticipation and highlight instances, resets hit counts,
    /// spawns bonus-win effects and only then completes. Bonus effects go into
    /// View.SymbolVFXInstances, so this operation's cleanup does not destroy them.
    /// </summary>
    protected virtual void OnAllReelsStopped()
    {
        View.Root.Sound.Stop(Sound.ReelSpin);
        ClearAnticipation();
        ClearHighlightedBonusSymbols();
        View.Machine.Config.ResetSymbolHitCounts();
        TrySpawnBonusWinPrefab();
        Complete();
    }

    private bool IsReelViewLocked(SimpleReelView reelView) {
        // Unlike PlayReelStopSound, this lookup passes null as the machine type.
        LockedReelBuff[] lockedReels = UserManager.Instance.User.BuffManager.GetLockedReels(View.Machine.Config.Name, null);

        if (lockedReels.Length == 0) {
            return false;
        }

        int reelIndex = View.Reels.IndexOf(reelView);

        if (reelIndex < 0) {
            return false;
        }

        LockedReelBuff reelBuff = lockedReels.FirstOrDefault((LockedReelBuff b) => {
            return b.ReelIndex == reelIndex;
        });

        if (reelBuff == null) {
            return false;
        }

        // With TotalTurns 3, a buff with 3 or 2 turns remaining reads as not locked and 1 or 0 as
        // locked, so a reel still bounces during its first two turns.
        return reelBuff.TurnsRemaining < reelBuff.TotalTurns - 1;
    }

    private void TrySpawnSymbolsOnStop(SimpleReelView reelView)
    {
        // Anticipation symbols are skipped during a locked-reel event; flush, mission and
        // tall-symbol effects are always attempted.
        bool isLockedReelEvent = this.IsLockedReelEvent();
        if (!isLockedReelEvent)
        {
            this.TrySpawnAnticipationSymbols(reelView);
        }
        FlushVFXHelper.TrySpawnFlushSymbols(View, reelView, View.FinalFlushSpawnData, View.SymbolVFXInstances);
        TrySpawnMissionCollectSymbol(reelView);
        TrySpawnTallSymbolCutOffVFX(reelView);
    }

    private void TrySpawnAnticipationSymbols(SimpleReelView reelView)
    {
        int reelIndex = View.Reels.IndexOf(reelView);
        AnticipationResults anticipation = View.LastSpinResult.Spin.Result.AnticipationResults;
        MachineSymbols machineSymbols = View.LastSpinResult.Spin.Result.MachineSymbols;

        bool spawnedVFXOnLine = false;
        int visibleSymbolsPerReel = View.Machine.Config.VisibleSymbolsPerReel;
        // Integer division picks the middle row, e.g. 3 rows give 1 and 4 rows give 2.
        int center = visibleSymbolsPerReel / 2;
        foreach (NamedPrefab prefab in View.SymbolAnticipations)
        {
            // For each occurrence of this prefab's symbol name anywhere in the result, an effect
            // is spawned at this reel's centre row, whatever symbol sits there.
            if (prefab.AlwaysShowOnLine)
            {
                spawnedVFXOnLine = true;
                foreach (ReelSymbols reelSymbol in machineSymbols)
                {
                    foreach (Symbol symbol in reelSymbol)
                    {
                        if (symbol.Name == prefab.Name)
                        {
                            Symbol symbolOnLine = machineSymbols[reelIndex][center];
                            SpawnAnticipationPrefab(new Point2(reelIndex, center), symbolOnLine);
                        }
                    }
                }
            }
        }
        // Once any prefab is AlwaysShowOnLine, the normal anticipation path is skipped on every
        // reel.
        if (spawnedVFXOnLine)
        {
            return;
        }

        if (anticipation == null || machineSymbols == null || anticipation.Symbols == null)
        {
            return;
        }

        /// Make sure to handle left -> right reel stops
        List<Point2> antSymbols = anticipation.Symbols.Where(p => p.x <= reelIndex).ToList();

        // Nothing spawns below the threshold, e.g. a requirement of 3 with only 2 points reached
        // so far.
        if (antSymbols.Count < anticipation.RequiredSymbolCountForVFX)
        {
            return;
        }

        /// Spawn the VFX on the reel stops that have matching symbols
        List<Point2> thisReelsPosition = antSymbols;
        // The first spawn catches up every qualifying point, and later reels add only their own.
        // Example: points (0,1), (2,0), (3,2) with a requirement of 2: reels 0 and 1 spawn
        // nothing, reel 2 spawns both earlier points, and reel 3 spawns only (3,2).
        if (HasSpawnedAnticipationVFX)
        {
            thisReelsPosition = anticipation.Symbols.Where(p => p.x == reelIndex).ToList();
        }

        foreach (Point2 point in thisReelsPosition)
        {
            Symbol symbol = machineSymbols[(int)point.x][(int)point.y];
            SpawnAnticipationPrefab(point, symbol);
        }

        HasSpawnedAnticipationVFX = true;
    }

    /// <summary>
    /// Spawns the specific VFX based on a special symbol type, or a default one (uses point to work out where its supposed to appear);
    /// </summary>
    private void SpawnAnticipationPrefab(Point2 point, Symbol symbol)
    {
        GameObject anticipationPrefab = null;

        /// Null check
        if (point == null || symbol == null)
        {
            return;
        }

        /// Attempt to find the prefab with the matching name, fallback to _anticipation_hit if not found
        string anticipatingSymbolName = symbol.Name.ToLower();
        // Names are compared in lower case on both sides, and prefabs without a name are skipped.
        NamedPrefab prefab = View.SymbolAnticipations.FirstOrDefault(p => p.Name != null && p.Name.ToLower() == anticipatingSymbolName);
        if (prefab != null)
        {
            anticipationPrefab = prefab.Prefab;
        }

        /// Use the default
        if (anticipationPrefab == null)
        {
            // A machine-specific asset is tried before the generic one.
            anticipationPrefab = View.LoadAsset<GameObject>("VFX_" + Config.Name + "_anticipation_hit");
        }

        /// Regular fallback it not found
        if (anticipationPrefab == null)
        {
            anticipationPrefab = View.LoadAsset<GameObject>("VFX_anticipation_hit");
        }

        if (anticipationPrefab != null)
        {
            SimpleReelView reelView = View.Reels[(int)point.x];
            SimpleSymbol reelSymbol = reelView.GetSymbolAtIndex((int)point.y);

            GameObject instance = Util.InstantiateOnParent(anticipationPrefab, reelView.transform);

            if (instance != null)
            {
                if (reelSymbol != null)
                {
                    // The instance is parented to the reel but takes the symbol's world position;
                    // without a symbol it keeps its instantiated placement.
                    instance.transform.position = reelSymbol.transform.position;
                }

                AnticipationInstances.Add(instance);
            }
        }
    }

    private void ClearHighlightedBonusSymbols()
    {
        foreach (HighlightedBonusSymbol highlightedBonusSymbol in HighlightedBonusSymbols)
        {
            // Each hidden symbol is reactivated before its replacement is destroyed, and the list
            // is emptied afterwards.
            highlightedBonusSymbol.Symbol.gameObject.SetActive(true);
            UnityEngine.Object.Destroy(highlightedBonusSymbol.Instance);
        }

        HighlightedBonusSymbols.Clear();
    }

    private GameObject CreateAnimatedSymbol(Symbol symbol, Transform transform)
    {
        // Example: ArtAsset "symbol_wild" becomes MachineName + "Animations/VFX_Win_wild". A
        // missing prefab logs an error and returns null, and the caller then leaves the symbol
        // visible.
        string symbolAnimation = View.Root.MachineName + "Animations/VFX_Win_" + symbol.ArtAsset.Replace("symbol_", string.Empty);
        GameObject vfxPrefab = View.LoadAsset<GameObject>(symbolAnimation);
        if (vfxPrefab == null)
        {
            Debug.LogError("Failed to find animated symbol: " + symbolAnimation);
            return null;
        }
        return Util.InstantiateOnParent(vfxPrefab, transform);
    }

    private void ClearAnticipation()
    {
        foreach (GameObject gameObject in AnticipationInstances)
        {
            UnityEngine.Object.Destroy(gameObject);
        }

        // Destroyed references are dropped from the list so a later clear does not revisit them.
        AnticipationInstances.Clear();

        /// Remove reel anticipation VFX as well
        ClearReelAnticipation();
    }

    private void ClearReelAnticipation()
    {
        if (AnticipationReelInstance != null)
        {
            UnityEngine.Object.Destroy(AnticipationReelInstance);
            // Nulling the field lets repeated clears pass without another Destroy call.
            AnticipationReelInstance = null;
        }
    }

    /// <summary>
    /// Returns true when a non-empty anticipation hit sound played, or when a quick-stop sound has
    /// already played, in which case nothing plays. Under QuickStop, the first reel to report plays
    /// its sound normally.
    /// </summary>
    private bool PlayReelStopSound(SimpleReelView reelView)
    {
        if (QuickStop)
        {
            /// Only need to play this sound 1 time for many reels stops
            if (PlayedQuickStopSoundOnce)
            {
                return true;
            }
            PlayedQuickStopSoundOnce = true;
        }

        bool playedAnticipationSoundAudio = false;
        int reelIndex = View.Reels.IndexOf(reelView);

        /// Determine if this reel is locked on
        bool reelLocked = false;
        // The locked state only matters in the branch without anticipation, where a locked reel
        // plays no stop sound.
        LockedReelBuff[] lockedReels = UserManager.Instance.User.BuffManager.GetLockedReels(View.Machine.Config.Name, View.Machine.Config.MachineType);
        foreach (LockedReelBuff lockedReelState in lockedReels)
        {
            if (lockedReelState.ReelIndex == reelIndex)
            {
                reelLocked = true;
                break;
            }
        }

        /// Play sound if the reel is anticipated
        AnticipationResults anticipation = View.LastSpinResult.Spin.Result.AnticipationResults;
        // In this branch reelLocked is ignored, so a locked reel still gets a sound.
        if (anticipation != null && anticipation.Symbols != null && anticipation.Symbols.Count > 0 && !this.IsLockedReelEvent())
        {
            bool canPlayAnticipationSound = false;
            foreach (Point2 point in anticipation.Symbols)
            {
                /// Anticipated symbols on top reel can aligned, but on different visible locations
                if ((int)point.x == reelIndex)
                {
                    canPlayAnticipationSound = true;
                    break;
                }
            }

            /// Play anticipation sound and VFX
            if (canPlayAnticipationSound)
            {
                string sound = null;
                // The per-reel list wins when it has an entry for this reel, e.g. 3 entries cover
                // reels 0 to 2 and reel 3 uses HitSound. An empty per-reel entry plays the
                // ordinary stop sound rather than HitSound.
                if (anticipation.PerReelHitSounds != null && anticipation.PerReelHitSounds.Count > reelIndex)
                {
                    sound = anticipation.PerReelHitSounds[reelIndex];
                }
                else
                {
                    sound = anticipation.HitSound;
                }

                if (!string.IsNullOrEmpty(sound))
                {
                    View.Root.Sound.Play(sound, true, false);
                    playedAnticipationSoundAudio = true;
                }
                else
                {
                    View.Root.Sound.Play(Sound.ReelStop, false, reelIndex);
                }

                /// Some specific games need a special sound on the last reel anticipation
                if (reelIndex == View.Reels.Count - 1 && !string.IsNullOrEmpty(anticipation.MatchSound))
                {
                    View.Root.Sound.Play(anticipation.MatchSound, false, true);
                }
            }
            else
            {
                /// Play regular stop sound
                View.Root.Sound.Play(Sound.ReelStop, false, reelIndex);
            }
        }
        else if (!reelLocked)
        {
            /// Play regular stop sound
            View.Root.Sound.Play(Sound.ReelStop, false, reelIndex);
        }

        return playedAnticipationSoundAudio;
    }

    /// <summary>
    /// Finds a multi-piece symbol that is only partly visible. The first row whose TotalPieces is
    /// positive fixes the stack, and later rows count only if they share its name. Example:
    /// TotalPieces 4 with rows 1 and 2 visible gives a count of 2, which loads
    /// ".../VFX_Tall_&lt;art&gt;_2".
    /// </summary>
    private void TrySpawnTallSymbolCutOffVFX(SimpleReelView reelView)
    {
        int visiblePieceCount = 0;
        int firstPieceIndex = -1;
        List<int> visibleIndices = new List<int>();
        SimpleSymbol prevSymbol = null;
        for (int visibleIndex = 0; visibleIndex < View.Machine.Config.VisibleSymbolsPerReel; ++visibleIndex)
        {
            SimpleSymbol symbolView = reelView.GetSymbolAtIndex(visibleIndex);
            if (symbolView.WeightedSymbol.TotalPieces > 0)
            {
                if (firstPieceIndex == -1)
                {
                    firstPieceIndex = visibleIndex;
                    prevSymbol = symbolView;
                }
                // prevSymbol never moves past the first piece found, so every row is compared with
                // that first piece's name.
                if (prevSymbol != null && prevSymbol.SymbolName == symbolView.SymbolName)
                {
                    visiblePieceCount++;
                    visibleIndices.Add(visibleIndex);
                }
            }
        }
        SimpleSymbol firstSymbolInStack = reelView.GetSymbolAtIndex(firstPieceIndex);

        if (firstSymbolInStack != null && visiblePieceCount > 0 && visiblePieceCount < firstSymbolInStack.WeightedSymbol.TotalPieces)
        {
            string tallSymbolVfx = View.Root.MachineName + "/Animations/VFX_Tall_" + firstSymbolInStack.Symbol.ArtAsset.Replace("symbol_", string.Empty) + "_" + visiblePieceCount;
            GameObject prefab = View.LoadAsset<GameObject>(tallSymbolVfx);
            if (prefab != null)
            {
                // The effect is parented to the first visible piece and recorded in
                // View.SymbolVFXInstances, outside this operation's cleanup.
                GameObject instance = Util.InstantiateOnParent(prefab, firstSymbolInStack.gameObject.transform);
                View.SymbolVFXInstances.Add(instance);
                foreach (int visibleIndex in visibleIndices)
                {
                    SimpleSymbol piece = reelView.GetSymbolAtIndex(visibleIndex);
                    if (piece.SymbolName == firstSymbolInStack.SymbolName && piece is GenericSymbol)
                    {
                        ((GenericSymbol)piece).SetOriginalSpriteSymbolVisibility(false);
                    }
                }

                SymbolAnimation instanceSymbolAnimation = instance.GetComponent<SymbolAnimation>();
                if (instanceSymbolAnimation != null && instanceSymbolAnimation._staticGameObject != null)
                {
                    instanceSymbolAnimation.MakeStatic(false, true);
                    GenericSymbol genericSymbol = instanceSymbolAnimation._staticGameObject.GetComponentInChildren<GenericSymbol>();
                    // Without a skip the static copy fades in from transparent over 0.5 seconds;
                    // after a skip its tint is left as MakeStatic set it.
                    if (genericSymbol != null && !WasSkipped)
                    {
                        genericSymbol.SetTint(new Color(1f, 1f, 1f, 0f));
                        genericSymbol.SetTintOverTime(new Color(1f, 1f, 1f, 1f), 0.5f);
                    }
                }
            }
        }
    }

    private void TrySpawnMissionCollectSymbol(SimpleReelView reelView)
    {
        // With OnlyOnWin, mission symbols on winning lines that lie on this reel are collected.
        // Otherwise every visible mission symbol on this reel that the first payline's mask does
        // not disable is collected. The mission sound plays once per reel if anything spawned.
        if (MissionManager.Instance.ActiveMission is CollectSymbolsMission)
        {
            CollectSymbolsMission mission = (MissionManager.Instance.ActiveMission as CollectSymbolsMission);
            int reelIndex = View.Reels.IndexOf(reelView);
            bool soundPlayed = false;

            if (mission.OnlyOnWin)
            {
                List<SymbolWithPosition> symbolWithPosList = new List<SymbolWithPosition>();

                foreach (Winning win in View.LastSpinResult.Spin.Result.Winnings)
                {
                    if (win is WinningLine)
                    {
                        WinningLine winLine = (win as WinningLine);

                        foreach (SymbolWithPosition symbolWithPos in winLine.GetWinningPaylineSymbols(true))
                        {
                            if (symbolWithPos.Symbol.Name == mission.Symbol)
                            {
                                // Positions shared by several winning lines spawn once, e.g. a
                                // symbol at (2,1) on two lines; the list is rebuilt on every call.
                                if (!symbolWithPosList.Exists(prev => prev.x == symbolWithPos.x && prev.y == symbolWithPos.y))
                                {
                                    symbolWithPosList.Add(symbolWithPos);

                                    if (symbolWithPos.x == reelIndex)
                                    {
                                        soundPlayed = true;
                                        SpawnMissionCollectSymbol(reelView, reelIndex, symbolWithPos.y);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                for (int visibleIndex = 0; visibleIndex < View.Machine.Config.VisibleSymbolsPerReel; ++visibleIndex)
                {
                    if (reelView.GetSymbolAtIndex(visibleIndex).SymbolName == mission.Symbol)
                    {
                        MachineMask mask = View.Machine.Config.Paylines[0].DisabledMask;
                        if (mask[reelIndex][visibleIndex])
                        {
                            /// Symbol/reel is disabled 
                            continue;
                        }

                        soundPlayed = true;
                        SpawnMissionCollectSymbol(reelView, reelIndex, visibleIndex);
                    }
                }
            }

            if (soundPlayed)
            {
                View.Root.Sound.Play(Sound.Mission, true, 0);
            }
        }
    }

    private void SpawnMissionCollectSymbol(SimpleReelView reelView, int reelIndex, int visibleIndex)
    {
        // The effect is placed at the symbol's local x and y on its reel with z SPAWN_Z; a missing
        // prefab only logs a warning.
        string missionCollectVfx = Config.Name + "Animations/VFX_Collect";
        GameObject prefab = View.LoadAsset<GameObject>(missionCollectVfx);
        Transform symbolPosition = reelView.GetSymbolAtIndex(visibleIndex).gameObject.transform;
        if (prefab != null)
        {
            if (View.MissionCollectVFXInstances != null)
            {
                GameObject instance = Util.InstantiateOnParent(prefab, View.Reels[reelIndex].transform);
                instance.transform.localPosition = new Vector3(symbolPosition.localPosition.x, symbolPosition.localPosition.y, SPAWN_Z);
                View.SymbolVFXInstances.Add(instance);
            }
        }
        else
        {
            Debug.LogWarning("Mission collect symbol detected, but VFX is not found: " + missionCollectVfx);
        }
    }

    private void TrySpawnBonusWinPrefab()
    {
        // For each reel only the first bonus winning is used, because of the break. Every winning
        // position whose symbol matches that payout and lies on the reel gets the prefab at z
        // SPAWN_Z.
        if (View.PrefabOnBonusWin != null)
        {
            foreach (SimpleReelView reelView in View.Reels)
            {
                int reelIndex = View.Reels.IndexOf(reelView);
                List<SymbolWithPosition> symbolWithPosList = new List<SymbolWithPosition>();

                foreach (Winning win in View.LastSpinResult.Spin.Result.Winnings)
                {
                    if (win.Payout.IsBonus)
                    {
                        List<Symbol> matchingSymbols = win.Payout.GetMatchingSymbols();

                        foreach (SymbolWithPosition symbolWithPos in View.WinningSymbolsWithPosition)
                        {
                            if (matchingSymbols.FirstOrDefault(sym => sym.Name == symbolWithPos.Symbol.Name) != null)
                            {
                                symbolWithPosList.Add(symbolWithPos);
                                if (symbolWithPos.x == reelIndex)
                                {
                                    GameObject instance = Util.InstantiateOnParent(View.PrefabOnBonusWin, View.Reels[reelIndex].transform);
                                    Transform winningSymbol = reelView.GetSymbolAtIndex(symbolWithPos.y).gameObject.transform;
                                    instance.transform.localPosition = new Vector3(winningSymbol.localPosition.x, winningSymbol.localPosition.y, SPAWN_Z);
                                    View.SymbolVFXInstances.Add(instance);
                                }
                            }
                        }

                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// True only when the feature disables anticipation during respins, this reel has a buff, the
    /// feature reports the reel locked, and TurnsRemaining differs from TotalTurns. With TotalTurns
    /// 3 that means 3 remaining gives false and 2 gives true.
    /// </summary>
    private bool ShouldDisableAnticipationForReel(int reelIndex)
    {
        LockedReelsFeatureView lockedReelsView = this.View.gameObject.GetComponent<LockedReelsFeatureView>();
        bool disableAnticipation = false;

        if (lockedReelsView != null && lockedReelsView.DisableAnticipationDuringRespin)
        {
            List<LockedReelBuff> reelBuffs = lockedReelsView.MachineFeature.GetLockedReelBuffs(UserManager.Instance.User);
            bool isAlreadyLocked = lockedReelsView.MachineFeature.IsReelLocked(reelIndex);
            if (reelBuffs != null)
            {
                LockedReelBuff reelBuff = reelBuffs.FirstOrDefault(b => b.ReelIndex == reelIndex);
                if (reelBuff != null && isAlreadyLocked && reelBuff.TurnsRemaining != reelBuff.TotalTurns)
                {
                    disableAnticipation = true;
                }
            }
        }

        return disableAnticipation;
    }

    /// <summary>
    /// True when any reel meets the per-reel rule; it is recomputed on every call, including once
    /// per reel stop.
    /// </summary>
    private bool IsLockedReelEvent() {
        for (int reelIndex = 0; reelIndex < View.Reels.Count; ++reelIndex)
        {
            if (this.ShouldDisableAnticipationForReel(reelIndex))
            {
                return true;
            }
        }

        return false;
    }
}
