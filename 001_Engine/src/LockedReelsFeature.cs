/*
 * Runs a slot locked-reels respin feature. On each spin, after resources are granted, it either
 * looks for a configured trigger on the visible symbols and adds LockedReelBuff entries to the
 * user's BuffManager, or, when such buffs are already active, moves the running feature on by its
 * end condition: until win, until loss, until a symbol, or spin count. PreSpinUpdate must run
 * first so that MachineSymbols holds the visible symbols that the trigger checks and scatter
 * locking read. The buffs live on the user, while this object keeps the shared run state: the
 * chosen config, the winning streak, the current multiplier and the locked reel list that
 * IsReelLocked answers from. A fresh LockedReelResult reports each spin's first-respin, end,
 * streak and turn values.
 */
using System;
using System.Linq;
using System.Collections.Generic;
namespace Engine
{
    public class LockedReelsFeature : ISlotFeature
    {
        /// <summary>
        /// Caps a run: once WinningStreak reaches 100 on a continuing spin, the run is ended just
        /// as on a normal end.
        /// </summary>
        private const int WINNING_STREAK_HARD_LIMIT = 100;

        /// <summary>
        /// End-condition names, matched against the config's EndCondition after lowercasing, so a
        /// config value such as "UntilWin" matches too.
        /// </summary>
        public const string UNTIL_LOSS  = "untillose";
        public const string UNTIL_WIN   = "untilwin";
        public const string SPIN_COUNT  = "spincount";
        public const string UNTIL_SYMBOL = "untilsymbol";


        /// <summary>
        /// Replaced with a new instance on every PostResourceGrantedUpdate, so its flags describe
        /// only the latest spin.
        /// </summary>
        public LockedReelResult LockedReelResult { get; set; }

        public bool LockedReelsActive { get; set; }

        public LockedReelsConfig LastLockedReelsConfig { get; set; }
        public LockedReelsMultiplierConfig ActiveLockedReelsMultiplierConfig { get; set; }
        public double CurrentMultiplier { get; set; }

        public double MultiPlierPayoutAmount { get; set; }

        /// <summary>
        /// Reel indices currently held locked; rebuilt from the buffs' ReelIndex values whenever
        /// buff turn counts change.
        /// </summary>
        public List<int> LockedReels { get; set; }
        /// <summary>
        /// Counts continuing spins in the current run, also serves as the index into
        /// LockedReelsMultiplierConfigs, and is set back to 0 by EndLockedReels.
        /// </summary>
        int WinningStreak { get; set; }
        int? LastLockedReelsConfigIndex { get; set; }

        List<LockedReelsConfig>         LockedReelsConfigs { get; set; }
        List<LockedReelsMultiplierConfig> LockedReelsMultiplierConfigs { get; set; }
        List<Payline>                   Paylines { get; set; }
        SlotConfig                      SlotConfig { get; set; }
        MachineSymbols                  MachineSymbols { get; set; }
        Random                          Rand { get; set; }

        public LockedReelsFeature(SlotConfig config)
        {
            CurrentMultiplier = 1;
            SlotConfig = config;
            Paylines = config.Paylines;
            LockedReelsConfigs = config.LockedReelsConfigs;
            LockedReelsMultiplierConfigs = config.LockedReelsMultiplierConfigs;
            LockedReels = new List<int>();
            // SanityCheck only logs errors, so a bad config still builds the feature.
            SanityCheck(LockedReelsConfigs, config);
            Rand = new Random();
        }

        /// <summary>
        /// Stores this spin's visible symbols; the trigger checks and scatter locking in
        /// PostResourceGrantedUpdate read them, so this call must come first.
        /// </summary>
        public void PreSpinUpdate(MachineSymbols machineSymbols, User user)
        {
            MachineSymbols = machineSymbols;
        }

        public void PostSpinUpdate(SpinResult result, User user)
        {

        }

        public void PostResourceGrantedUpdate(SpinResult spin, User user)
        {
            LockedReelResult = new LockedReelResult();
            List<LockedReelBuff> buffs = GetLockedReelBuffs(user); // Do not get buffs after we are done with DetectAndInitLockedReels as we do not want to granted silver to begin with

            // With no locked-reel buff the spin may start a run; with any, it steps the run
            // already going, so a run begun on this spin is first stepped on the next one.
            if (buffs.Count == 0)
                DetectAndInitLockedReelTrigger(user, spin.FinalPositions);
            else if (buffs.Count > 0)
                HandleLockedReels(spin, user, buffs);
        }

        /// <summary>
        /// Linear search of LockedReels; true when the reel index is in the list.
        /// </summary>
        public bool IsReelLocked(int reel)
        {
            return LockedReels.IndexOf(reel) >= 0;
        }


        /// <summary>
        /// Filters the user's active buffs down to LockedReelBuff ones, keeping their ActiveBuffs
        /// order; HandleLockedUntilWinOrLoss reads the first one's turns.
        /// </summary>
        public List<LockedReelBuff> GetLockedReelBuffs(User user)
        {
            return user.BuffManager.ActiveBuffs.Where(b => b is LockedReelBuff).Select(b => (LockedReelBuff)b).ToList(); // convert to List
        }

        /// <summary>
        /// Builds the masked payline symbols once, then tries configs in list order; the first
        /// config that triggers wins and later ones are not checked. Returns whether any config
        /// triggered.
        /// </summary>
        bool DetectAndInitLockedReelTrigger(User user, List<int> finalReelPositions)
        {
            bool isFound = false;

            List<PaylineSymbols> lines = new List<PaylineSymbols>();
            foreach (Payline payline in Paylines)
                lines.Add(payline.GetMaskedLine(MachineSymbols));

            for (int lrCfgIndex = 0; lrCfgIndex < LockedReelsConfigs.Count; lrCfgIndex++)
            {
                isFound = IsTriggerLockedReels(LockedReelsConfigs[lrCfgIndex], lines);
                if (isFound)
                {
                    LockedReelsActive = true;
                    LastLockedReelsConfig = LockedReelsConfigs[lrCfgIndex];
                    string CachedEndConditionLowerStr = LastLockedReelsConfig.EndCondition.ToLower(); // cache to prevent garbage generation in switch case
                    LockedReelResult.OnFirstRespin = true;
                    switch (LastLockedReelsConfig.EndCondition.ToLower())
                    {
                        case UNTIL_LOSS:    // fall through
                        case UNTIL_WIN:     // fall through
                        case UNTIL_SYMBOL:
                            // Adds buffs for the reels to lock, each with a single turn (see
                            // InitLocked).
                            InitLocked(user, LockedReelsConfigs[lrCfgIndex], finalReelPositions);
                            break;
                        // A spincount config creates no buffs here, and none existed on entry, so
                        // the refresh below leaves LockedReels empty.
                        case SPIN_COUNT:
                            break;
                        default:
                            throw new Exception("unrecognized LastLockedReelsConfig.EndCondition: " + CachedEndConditionLowerStr);
                    }
                    // Buffs are read again so that the ones InitLocked just added, each with
                    // TurnsRemaining 1, mark their reels as locked.
                    UpdateLockedReelsBasedOnBuff(GetLockedReelBuffs(user));
                    break;
                }
            }
            return isFound;
        }

        /// <summary>
        /// Steps a running feature. The multiplier is updated before the end-condition handler, so
        /// it is picked with the streak from before this spin's increment. An empty EndCondition
        /// makes the call do nothing.
        /// </summary>
        void HandleLockedReels(SpinResult spin, User user, List<LockedReelBuff> buffs)
        {
            if (!string.IsNullOrEmpty(LastLockedReelsConfig.EndCondition))
            {
                string CachedEndConditionLowerStr = LastLockedReelsConfig.EndCondition.ToLower(); // cache to prevent garbage generation in switch case
                UpdateMultiplierBasedOnConfig(spin, user);

                switch (LastLockedReelsConfig.EndCondition.ToLower())
                {
                    case UNTIL_LOSS:     // fall through
                    case UNTIL_WIN:
                        // The last argument picks the direction: true for untilwin, false for
                        // untillose.
                        HandleLockedUntilWinOrLoss(spin, user, buffs, CachedEndConditionLowerStr == UNTIL_WIN);
                        break;
                    case UNTIL_SYMBOL:
                        HandleLockedUntilSymbol(spin, user, buffs);
                        break;
                    case SPIN_COUNT:
                        break;
                    default:
                        throw new Exception("unrecognized ActiveLockedReelType: " + CachedEndConditionLowerStr);
                }
            }
        }

        /// <summary>
        /// Moves an until-win or until-loss run on by one spin, deciding for all buffs from the
        /// first buff's TurnsRemaining.
        /// </summary>
        void HandleLockedUntilWinOrLoss(SpinResult spin, User user, List<LockedReelBuff> buffs, bool untilWin = false)
        {
            int turnsRemaining = buffs[0].TurnsRemaining;
            if (LockedReelResult.OnFirstRespin)
                LockedReelResult.OnFirstRespin = false;

            // XOR lets one test serve both modes: for untillose (untilWin false) a credit win
            // continues the run, and for untilwin a spin with no credit win continues it. For
            // example, untilwin with a spin paying credits gives true ^ true = false, so the run
            // may end.
            if (untilWin ^ IsSpinWinCredits(spin))
            {
                // On a continuing spin, only a TurnsRemaining of int.MaxValue - 1 or 0 refreshes
                // all buffs to int.MaxValue. On any other spin those same two values end the run,
                // and other values leave it running.
                if (turnsRemaining == int.MaxValue - 1 || turnsRemaining == 0)
                    SetAllLockedReelBuffsCount(buffs, int.MaxValue);    // +1 on winningStreak but in DC we want 1 more so keep this line outside if (turnsRemaining == int.MaxValue - 1)

                ++WinningStreak;
                LockedReelResult.WinningStreak = WinningStreak;
                if (WinningStreak >= WINNING_STREAK_HARD_LIMIT)
                    EndLockedReels(buffs);
            }
            else if (turnsRemaining == int.MaxValue - 1 || turnsRemaining == 0)
                EndLockedReels(buffs);
        }

        /// <summary>
        /// Uses the multiplier entry at index WinningStreak and draws a whole number with
        /// Random.Next, which includes MultiplierMin and excludes MultiplierMax (equal bounds give
        /// MultiplierMin). Past the end of the list the previous multiplier is kept. For example,
        /// streak 2 with entry {2, 5} draws 2, 3 or 4; with credit wins of 50 and 30 and a draw of
        /// 3, MultiPlierPayoutAmount is 240.
        /// </summary>
        void UpdateMultiplierBasedOnConfig(SpinResult spin, User user)
        {
            if (LastLockedReelsConfig.MultiplierConfigEnabled)
            {
                if (LockedReelsMultiplierConfigs != null)
                {
                    if (WinningStreak < LockedReelsMultiplierConfigs.Count)
                    {
                        ActiveLockedReelsMultiplierConfig = LockedReelsMultiplierConfigs[WinningStreak];
                        CurrentMultiplier = Rand.Next(ActiveLockedReelsMultiplierConfig.MultiplierMin, ActiveLockedReelsMultiplierConfig.MultiplierMax);

                        if (CurrentMultiplier <= 0)
                            CurrentMultiplier = 1d; // dont let it go below 1d
                    }

                    // Hook up for client
                    List<Winning> wins = spin.Winnings.Where(win => win.Payout.RewardType == "Credits").ToList();
                    // Only Credits payouts are summed; other reward types do not enter the
                    // multiplied amount.
                    MultiPlierPayoutAmount = CurrentMultiplier * wins.Sum(win => win.Payout.Amount);

                }
                else
                {
                    Logger.LogError("MultiplierConfigEnabled is set to true in LockedReels tab but there is no LockedReelsMultipler tab!");
                }
            }
        }

        /// <summary>
        /// Sets every buff's turns to 0, resets the streak and multiplier to their start values and
        /// flags OnSpinEnd. The force-lock rebuild inside SetAllLockedReelBuffsCount still lists
        /// every buff's reel in LockedReels.
        /// </summary>
        void EndLockedReels(List<LockedReelBuff> buffs)
        {
                SetAllLockedReelBuffsCount(buffs, 0);
                WinningStreak   = 0;
                CurrentMultiplier = 1;

                LockedReelResult.OnSpinEnd = true;
                LockedReelsActive = false;
        }

        /// <summary>
        /// Ends the run when any reel not marked 1 in ReelsToLock shows an end-condition symbol on
        /// its middle row; locked reels are not checked.
        /// </summary>
        void HandleLockedUntilSymbol(SpinResult spin, User user, List<LockedReelBuff> buffs)
        {
            bool isStillTriggered = true;
            List<int> reelsToLock = LastLockedReelsConfig.ReelsToLock;                      //  reelsToLock:    { 1, 0, 0, 0, 1},
            // End symbols come from EndConditionMeta as a comma list with each name trimmed, so
            // "latch, latch_bonus" gives two names.
            IEnumerable<string> symbolEndConditions = LastLockedReelsConfig.EndConditionMeta.Split(',').Select(s => s.Trim());  //  endConditionMeta1: "latch, latch_bonus"

            for (int lockedReel = 0; lockedReel < reelsToLock.Count; lockedReel++)
            {
                if (reelsToLock[lockedReel] == 1)
                    continue;

                // Middle row: with 3 visible symbols and final position 10, the index is 10 + 1 =
                // 11. On an 11-symbol strip it wraps to 0, and a negative index wraps to the end.
                int symbolIndex = spin.FinalPositions[lockedReel] + SlotConfig.VisibleSymbolsPerReel / 2;
                symbolIndex %= SlotConfig.Layout[lockedReel].Count;
                if (symbolIndex < 0)
                    symbolIndex += SlotConfig.Layout[lockedReel].Count;

                Symbol symbol = SlotConfig.Layout[lockedReel][symbolIndex].Symbol;
                if (symbolEndConditions.Contains(symbol.Name))
                {
                    isStillTriggered = false;
                    EndLockedReels(buffs);
                    break;
                }
            }
            if (isStillTriggered)
            {
                // No end symbol was found, so all buffs are refreshed to int.MaxValue to keep the
                // reels locked, and the streak grows by one.
                SetAllLockedReelBuffsCount(buffs, int.MaxValue);
                ++WinningStreak;
                // At the cap, the run ends as it does on an end symbol.
                if (WinningStreak >= WINNING_STREAK_HARD_LIMIT)
                {
                    EndLockedReels(buffs);
                    Logger.LogError("WINNING_STREAK_HARD_LIMIT reached: " + WINNING_STREAK_HARD_LIMIT + ", for LockedReelsFeature.cs, machine: " + SlotConfig.Name + " ActiveLockedReelType: " + LastLockedReelsConfig.EndCondition);
                }
            }
        }

        bool IsSpinWinCredits(SpinResult spin)
        {
            // True when Winnings is non-null and holds at least one payout whose RewardType is
            // exactly "Credits".
            return spin.Winnings != null && spin.Winnings.Count(w => w.Payout.RewardType == "Credits") > 0;
        }
        /// <summary>
        /// Clears LockedReels and removes from ActiveBuffs each LockedReelBuff among the buffs the
        /// BuffManager reports as valid for this machine name and bet resource.
        /// </summary>
        void RemoveAllLockedReelBuffs(User user)
        {
            LockedReels.Clear();
            List<Buff> buffs = user.BuffManager.GetValidActiveBuffs(SlotConfig.Name, SlotConfig.BetResource);
            foreach (Buff buff in buffs)
                if (buff is LockedReelBuff)
                    user.BuffManager.ActiveBuffs.Remove(buff);
        }

        /// <summary>
        /// Sets TurnsRemaining on every buff and copies the count into LockedReelResult. The
        /// per-buff adds to LockedReels are then replaced by the force-lock rebuild, which lists
        /// every buff's reel whatever the count.
        /// </summary>
        void SetAllLockedReelBuffsCount(List<LockedReelBuff> buffs, int count)
        {
            foreach (LockedReelBuff buff in buffs)
            {
                if (LockedReels != null)
                {
                    LockedReels.Add(buff.ReelIndex);
                    buff.TurnsRemaining = count;
                    LockedReelResult.TurnsRemaining = count;
                }
            }

            UpdateLockedReelsBasedOnBuff(buffs, true);
        }

        void SetAllLockedReelBuffsTotalTurns(List<LockedReelBuff> buffs, int count)
        {
            foreach (LockedReelBuff buff in buffs)
            {
                buff.TotalTurns = count;
            }
        }

        /// <summary>
        /// Rebuilds LockedReels from scratch: a buff's reel is listed when it has turns left, or
        /// always when isForceLock is set. Two buffs on one reel list that reel twice.
        /// </summary>
        void UpdateLockedReelsBasedOnBuff(List<LockedReelBuff> buffs, bool isForceLock = false)
        {
            if (LockedReels != null)
                LockedReels.Clear();

            foreach (LockedReelBuff buff in buffs)
            {
                if (buff.TurnsRemaining > 0 || isForceLock)
                    LockedReels.Add(buff.ReelIndex);
            }
        }

        /// <summary>
        /// Adds LockedReelBuff entries for the triggering config, each with one turn. Final
        /// positions below zero are wrapped once by adding the strip length. A type other than
        /// those handled below adds nothing.
        /// </summary>
        void InitLocked(User user, LockedReelsConfig lockedReelsConfig, List<int> finalReelPositions)
        {
            List<int> reelsToLock = lockedReelsConfig.ReelsToLock;
            int spinCount = 1; // Boost machines already have incoming spins before this is executed, so we have to subtract 1 here

            switch (lockedReelsConfig.Type.ToLower())
            {
                case "line":
                    // A line config locks reels 0 to Count - 1 whatever ReelsToLock says; for
                    // example, Count 3 locks reels 0, 1 and 2.
                    for (int i = 0; i < lockedReelsConfig.Count; i++)
                    {
                        int reelPos = finalReelPositions[i];
                        if (reelPos < 0)
                            reelPos += SlotConfig.Layout[i].Count;

                        user.BuffManager.ActiveBuffs.Add(new LockedReelBuff(i, reelPos, spinCount));
                    }
                    break;

                case "setline":
                case "orderedline":
                    // setline and orderedline lock exactly the reels marked 1 in ReelsToLock.
                    for (int i = 0; i < reelsToLock.Count; i++)
                    {
                        int reelPos = finalReelPositions[i];
                        if (reelPos < 0)
                            reelPos += SlotConfig.Layout[i].Count;

                        if (reelsToLock[i] == 1)
                            user.BuffManager.ActiveBuffs.Add(new LockedReelBuff(i, reelPos, spinCount));
                    }
                    break;

                case "scatter":
                    // A scatter config adds one buff per visible cell that shows the first trigger
                    // name on a reel marked 1, so two such symbols on one reel give it two buffs.
                    for (int reel = 0; reel < MachineSymbols.Count; reel++)
                    {
                        for (int index = 0; index < MachineSymbols[reel].Count; index++)
                        {
                            if (lockedReelsConfig.TriggerSymbolNames[0] == MachineSymbols[reel][index].Name) // Only support 1 triggerSymbol name for now
                            {
                                int reelPos = finalReelPositions[reel];
                                if (reelPos < 0)
                                    reelPos += SlotConfig.Layout[reel].Count;

                                if (reelsToLock[reel] == 1)
                                    user.BuffManager.ActiveBuffs.Add(new LockedReelBuff(reel, reelPos, spinCount));
                            }
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// Dispatches on the lowercased Type. scatter is tested before the switch; line and
        /// orderedline share the positional check, and setline uses the order-free one. Any other
        /// type throws.
        /// </summary>
        bool IsTriggerLockedReels(LockedReelsConfig lockedReelsConfig, List<PaylineSymbols> lines)
        {
            // switch could throw exception but we dont want to crash here as this could happen on any spin and may not happen on sanity spin
            string typeToLower = lockedReelsConfig.Type.ToLower(); 
            bool isTriggered = false;
            if (typeToLower == "scatter")
                isTriggered = IsScatterTrigger(lockedReelsConfig);
            else
            {
                switch (typeToLower)
                {
                    case "line":        // fall through
                    case "orderedline":
                        isTriggered = IsLineTrigger(lockedReelsConfig, lines);
                        break;
                    case "setline":
                        isTriggered = IsSetLineTrigger(lockedReelsConfig, lines);
                        break;

                    default:
                        throw new Exception("unrecognized type: " + lockedReelsConfig.Type); //Should be unreachable  - FindAndRunInstanceFunction will show error and break here
                }
            }

            return isTriggered;
        }

        /// <summary>
        /// True when the first trigger name appears anywhere among the visible symbols; paylines
        /// play no part.
        /// </summary>
        bool IsScatterTrigger(LockedReelsConfig lockedReelsConfig)
        {
            for (int reel = 0; reel < MachineSymbols.Count; reel++)
            {
                for (int index = 0; index < MachineSymbols[reel].Count; index++)
                    if (lockedReelsConfig.TriggerSymbolNames[0] == MachineSymbols[reel][index].Name) // Only support 1 triggerSymbol name for now
                        return true;
            }
            return false;
        }

        /// <summary>
        /// For each line, counts the trigger names found anywhere on that line, with "*" always
        /// counting; a line that holds all names triggers, in any order. For example, names {A, B}
        /// and line A, K, B give count 2, which triggers.
        /// </summary>
        bool IsSetLineTrigger(LockedReelsConfig lockedReelsConfig, List<PaylineSymbols> lines)
        {
            foreach (PaylineSymbols line in lines)
            {
                int count = 0;
                foreach (string symName in lockedReelsConfig.TriggerSymbolNames)
                {
                    if (line.FirstOrDefault(symWithPos => symWithPos.Symbol.Name == symName) != null // triggering symbol found
                        || symName == "*")                                                          // or star
                        count++;
                    if (count >= lockedReelsConfig.TriggerSymbolNames.Length)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Compares each cell with the trigger name for its own column x, where "*" matches any
        /// symbol; a line triggers when its matches reach the number of names. For example, names
        /// {A, *, A} and line A, K, A give 3 matches and trigger. Every cell's x must be a valid
        /// index into TriggerSymbolNames.
        /// </summary>
        bool IsLineTrigger(LockedReelsConfig lockedReelsConfig, List<PaylineSymbols> lines)
        {
            foreach (PaylineSymbols line in lines)
            {
                int count = 0;
                foreach (SymbolWithPosition symWithPos in line)
                    if (symWithPos.Symbol.Name == lockedReelsConfig.TriggerSymbolNames[symWithPos.x] || lockedReelsConfig.TriggerSymbolNames[symWithPos.x] == "*")
                        count++;

                if (count >= lockedReelsConfig.TriggerSymbolNames.Length)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Logs config problems without throwing. Type is compared here without lowercasing, unlike
        /// in the trigger checks, so the last two tests only catch an exact "scatter".
        /// </summary>
        void SanityCheck(List<LockedReelsConfig> lockedReelsConfigs, SlotConfig config)
        {
            foreach (LockedReelsConfig lrc in lockedReelsConfigs)
            {
                // A ReelsToLock with no 0 means every reel is locked.
                if (!lrc.ReelsToLock.Contains(0) && lrc.EndCondition.ToLower() == UNTIL_LOSS)
                    Logger.LogError("All reels are locked and the end condition is UntilLose.  This is bad.  Pull this machine: " + SlotConfig.Name);

                if (lrc.ReelsToLock.Count != config.ReelCount)
                    Logger.LogError("Machine Reel count:" + config.ReelCount + " and ReelsToLock mismatch:" + lrc.ReelsToLock.Count + ". Machine: " + SlotConfig.Name);

                if (lrc.TriggerSymbolNames.Length > 1 && lrc.Type == "scatter")
                    Logger.LogError("Use only one scatter symbol for config line.  There is currently " + lrc.TriggerSymbolNames.Length + " for machine:" + SlotConfig.Name);

                if (lrc.TriggerSymbolNames[0] == "*" && lrc.Type == "scatter")
                    Logger.LogError("Uhhh... * is used for scatter, this means any symbol on any spin will trigger locked reel respin. Bad. Machine:" + SlotConfig.Name);
            }
        }
    }
}
