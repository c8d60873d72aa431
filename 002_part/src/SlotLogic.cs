/// <summary>
/// Runs slot play for one machine screen: it builds a primary machine and any secondary machines
/// from their configs, keeps the user's bet on the level's bet list, performs each spin and decides
/// which machine plays next. A spin goes through LogSpinStat, PrespinSetup, the current machine's
/// Spin, TrackWinStat, PostSpinSetup and finally DecideCurrentMachine. PrespinSetup picks the
/// generator seed and PostSpinSetup saves the generator's last value, so the two must run as a pair
/// around each spin. Bet and seed state live on the user held by UserManager, and the static
/// SeedOverwrite is shared by every instance.
/// </summary>
public class SlotLogic
{
    /// <summary>
    /// User resource that holds the generator value while a seed overwrite is active; OverwriteSeed
    /// writes it and PostSpinSetup updates it after each spin.
    /// </summary>
    private const string OVERWRITE_SEED_KEY = "LastSeed_Overwrite";
    /// <summary>
    /// Static, so every instance shares it; zero means no overwrite, and any nonzero value makes
    /// PrespinSetup seed from the saved overwrite resource or from this value.
    /// </summary>
    public static double SeedOverwrite = 0;

    /// <summary>
    /// Copied into the spin options on every spin.
    /// </summary>
    public bool FreeSpin;

    /// <summary>
    /// Needs UserManager.Instance.User loaded; secondaryConfigs may be null, in which case there
    /// are no secondary machines.
    /// </summary>
    public SlotLogic(SimpleMachineRoot root, Engine.SlotConfig config, System.Collections.Generic.List<Engine.MachineConfig> secondaryConfigs)
    {
        Root = root;
        Config = config;
        // Created before any secondary machine because CreateMachineForConfig adds breaking chains
        // params only while PrimaryMachine is still null; secondary machines instead receive the
        // primary's feature instance below.
        PrimaryMachine = this.CreateMachineForConfig(config);
        SecondaryMachines = new System.Collections.Generic.List<Engine.ISlotMachine>();
        this.User = UserManager.Instance.User;
        // The primary's breaking chains feature is added to each secondary machine; a null entry,
        // when the primary has none, is skipped.
        System.Collections.Generic.List<Engine.ISlotFeature> sharedFeatures = new System.Collections.Generic.List<Engine.ISlotFeature> {
            PrimaryMachine.GetFeature<Engine.BreakingChainsSlotFeature>()
        };
        if (secondaryConfigs != null)
        {
            foreach (Engine.MachineConfig machineConfig in secondaryConfigs)
            {
                Engine.ISlotMachine machine = this.CreateMachineForConfig(machineConfig);
                // Configs of a type CreateMachineForConfig does not handle come back null and are
                // dropped.
                if (machine != null)
                {
                    SecondaryMachines.Add(machine);
                    foreach (Engine.ISlotFeature slotFeature in sharedFeatures)
                    {
                        if (slotFeature != null)
                        {
                            machine.AddFeature(slotFeature);
                        }
                    }
                }
            }
        }
        UserManager.Instance.ResetBonuses(config, secondaryConfigs);
        UserManager.Instance.Save(true);
        CurrentMachine = PrimaryMachine;
        // Direction 0 with the default bet snaps it to a valid bet for the user's level;
        // fromButtonPress false routes the notice to OnBetChangedAutomatically, which has no
        // subscriber yet at this point.
        AdjustBet(0, UserManager.Instance.GetDefaultBet(Config), false, false);
    }

    public SimpleMachineRoot Root { get; private set; }

    public Engine.SlotConfig Config { get; private set; }

    public Engine.ISlotMachine PrimaryMachine { get; private set; }

    public System.Collections.Generic.List<Engine.ISlotMachine> SecondaryMachines { get; private set; }

    public Engine.ISlotMachine CurrentMachine { get; set; }

    /// <summary>
    /// Arguments are the previous bet, the new bet, whether a lower bet exists and whether a higher
    /// bet exists; raised when AdjustBet runs with fromButtonPress true.
    /// </summary>
    public System.Action<double, double, bool, bool> OnBetChange { get; set; }

    /// <summary>
    /// Same arguments as OnBetChange, raised when AdjustBet runs with fromButtonPress false.
    /// </summary>
    public System.Action<double, double, bool, bool> OnBetChangedAutomatically { get; set; }

    /// <summary>
    /// Captured once in the constructor; LogSpinStat and TrackWinStat update stats on it while
    /// other code reads UserManager.Instance.User afresh.
    /// </summary>
    private Engine.User User { get; set; }

    /// <summary>
    /// Order matters: stats are logged before the spin, the seed is chosen before the machine spins
    /// and saved right after, and the machine decision runs last so the result can report both the
    /// old and the new machine.
    /// </summary>
    public FeatureActionResult Spin()
    {
        this.LogSpinStat();
        Engine.User user = UserManager.Instance.User;
        // Taken before the spin; during a free max bet mission this is the highest valid bet
        // rather than the user's own.
        double bet = GetSpinBet();
        Engine.SpinOptions spinOptions = new Engine.SpinOptions
        {
            ProgressiveJackpotEnabled = Root.IsProgressive,
            CFStateContainer = Root.CFStateContainer
        };
        // May set UsingFTUESeed, which is read below to decide whether the RTP modifier applies.
        PrespinSetup(Root.Logic.Config, spinOptions);
        // Per-symbol levels: the user's resource named config name plus symbol name picks the
        // level, clamped to the last entry. Example: levels [2, 4, 8] and a count of 5 clamp to
        // index 2, so the scatter value is 8.
        if (Config.SymbolLevels != null && Config.SymbolLevels.Count > 0)
        {
            foreach (Engine.Symbol symbol in Config.Symbols)
            {
                if (!string.IsNullOrEmpty(symbol.Name) && Config.SymbolLevels.ContainsKey(symbol.Name))
                {
                    System.Collections.Generic.List<double> levels = Config.SymbolLevels[symbol.Name];
                    double count = UserManager.Instance.User.GetResource(Config.Name + symbol.Name).Count;
                    if (count >= levels.Count)
                    {
                        count = levels.Count - 1;
                    }
                    Engine.CrossFeatureState state = new Engine.DynamicScatterCFState
                    {
                        ScatterValue = levels[(int)count],
                        Symbol = symbol.Name
                    };
                    spinOptions.CFStateContainer.AddState(state);
                }
            }
        }
        spinOptions.FreeSpin = FreeSpin;
        // Spins in free spin mode or on an FTUE seed run without the modifier from
        // MachineModifierManager.
        if (!this.IsInFreeSpin() && !spinOptions.UsingFTUESeed)
        {
            spinOptions.SetRTPModifier(User, MachineModifierManager.Instance.GetRTPModifier(Config.Name));
        }
        Engine.Spin spin = CurrentMachine.Spin(bet, user, spinOptions);
        TrackWinStat(spin);
        bool updatedMastery = false;
        Engine.MachineMasteryLevel masteryLevelForMachine = null;
        // Mastery is checked only when the experiment is on and a spin came back; otherwise both
        // values keep their defaults.
        if (UserManager.Instance.GetExperiment("MachineMastery") > 0 && spin != null)
        {
            updatedMastery = UserManager.Instance.WinUpdatesBiggestWinForMachineMastery(this.Config.Name, spin.GetCreditsAwarded());
            masteryLevelForMachine = UserManager.Instance.GetMasteryLevelForMachine(this.Config.Name);
        }
        // Stores the generator's last value under the key the next PrespinSetup reads.
        PostSpinSetup(Root.Logic.Config, spinOptions);
        // Captured before DecideCurrentMachine replaces CurrentMachine.
        Engine.ISlotMachine currentMachine = CurrentMachine;
        bool isPrimaryMachine = CurrentMachine == PrimaryMachine;
        // A free max bet mission's spin hands its cost back, so only what it wins moves the credits.
        if (isPrimaryMachine && spin != null && MissionManager.Instance.ActiveMission is FreeMaxBetMission)
        {
            // Credits back the spin cost as a negative-of-negative update, on primary machine
            // spins only.
            user.UpdateResource(new Engine.Resource { Name = spin.Result.SpinCost.Name, Count = -spin.Result.SpinCost.Count });
        }
        // Null when the machine stays the same, otherwise the machine now current; the bet decides
        // whether a progressive secondary machine may be chosen.
        Engine.ISlotMachine changedMachine = DecideCurrentMachine(bet);
        if (changedMachine == PrimaryMachine)
        {
            Root.ReturningToPrimary();
        }
        // updatedMastery is only true inside the experiment branch, so masteryLevelForMachine is set
        // whenever this runs.
        if (updatedMastery)
        {
            // Logged only when this spin set a new biggest win for mastery.
            StatsManager.Instance.LogEvent(
                    "MachineMastery",
                    new System.Collections.Generic.Dictionary<string, object>
                    {
                    {
                        "Source",
                        Config.Name
                    },
                    {
                        "Tier",
                        masteryLevelForMachine.Name
                    },
                    {
                        "Level",
                        masteryLevelForMachine.Level.ToString()
                    }
                    },
                    false,
                    0L,
                    false);
        }
        // CurrentView and ForceTransition are left at their defaults here.
        return new FeatureActionResult
        {
            Spin = spin,
            ChangedMachine = changedMachine,
            PreviousMachine = currentMachine,
            IsPrimaryMachine = isPrimaryMachine,
            UpdatedMastery = updatedMastery,
            NewMasteryLevel = masteryLevelForMachine,
            PrimaryMachine = PrimaryMachine
        };
    }

    /// <summary>
    /// A free max bet mission allows a spin regardless of the user's balance; otherwise the current
    /// machine decides, given GetBetAmount, which is 1.0 on any secondary machine.
    /// </summary>
    public bool CanSpin()
    {
        Engine.User user = UserManager.Instance.User;
        double betAmount = this.GetBetAmount();
        return (MissionManager.Instance.ActiveMission != null && MissionManager.Instance.ActiveMission is FreeMaxBetMission) || CurrentMachine.CanSpin(betAmount, user);
    }

    /// <summary>
    /// The bet a spin plays: the level's highest bet during a free max bet mission, else the
    /// player's own.
    /// </summary>
    public double GetSpinBet()
    {
        // Reads the last entry of the list, the same one AdjustBet selects for max bet.
        System.Collections.Generic.List<Engine.Bet> validBets = GetValidBets();
        return MissionManager.Instance.ActiveMission is FreeMaxBetMission ? validBets[validBets.Count - 1].BetAmount : UserManager.Instance.User.BetAmount;
    }

    /// <summary>
    /// True while a secondary machine is current.
    /// </summary>
    public bool ShouldAutoSpin()
    {
        return CurrentMachine != PrimaryMachine;
    }

    public System.Collections.Generic.List<Engine.Bet> GetValidBets()
    {
        // Falls back to the level's general bet list when the machine has no bets of its own.
        System.Collections.Generic.List<Engine.Bet> bets = ConfigManager.Instance.GetBetsForLevel(UserManager.Instance.User.Level.LevelNum, Config.Name);
        if (bets == null || bets.Count == 0)
        {
            bets = ConfigManager.Instance.GetBetsForLevel(UserManager.Instance.User.Level.LevelNum, null);
        }
        return bets;
    }

    /// <summary>
    /// Moves the bet one step along the level's bet list (direction -1, 0 or 1), or to either end
    /// when maxBet is set, stores it on the user, raises one of the two change events and returns
    /// the new bet.
    /// </summary>
    public double AdjustBet(int direction, double current = 0d, bool maxBet = false, bool fromButtonPress = true)
    {
        if (current <= 0d)
        {
            current = UserManager.Instance.User.BetAmount;
        }
        System.Collections.Generic.List<Engine.Bet> validBets = GetValidBets();
        // Finds the index of the largest bet not above current. Example: bets [100, 200, 500] and
        // current 300 stop at j=2 with i=1 (200); current 50 gives i=-1; current 900 runs through
        // to i=2.
        int i = 0;
        for (int j = 0; j < validBets.Count; j++)
        {
            if (validBets[j].BetAmount > current)
            {
                i = j - 1;
                break;
            }
            i = j;
        }
        // maxBet with direction 0 falls through to adding 0.
        if (maxBet && direction == 1)
        {
            i = validBets.Count - 1;
        }
        else if (maxBet && direction == -1)
        {
            i = 0;
        }
        else
        {
            i += direction;
        }
        // Below the list a step down clamps to the lowest bet; with direction 0, as the
        // constructor passes, the game config may ask for the lowest bet, otherwise level 1
        // players start on the highest bet and others on the lowest.
        if (i < 0)
        {
            if (direction == 0)
            {
                if (Engine.GameConfig.Instance.DefaultMinBet())
                {
                    i = 0;
                }
                else if (UserManager.Instance.User.Level.LevelNum <= 1)
                {
                    i = validBets.Count - 1;
                }
                else
                {
                    i = 0;
                }
            }
            else
            {
                i = 0;
            }
        }
        else if (i >= validBets.Count)
        {
            // Only a step up from the last entry lands here, so it clamps to the highest bet.
            i = validBets.Count - 1;
        }
        // Tells listeners whether a lower bet and a higher bet exist.
        bool hasLowerBet = i != 0;
        // Tells listeners whether the bet can still go up.
        bool hasHigherBet = i != validBets.Count - 1;

        // Needs at least one bet in the list.
        double betAmount = validBets[i].BetAmount;
        UserManager.Instance.User.BetAmount = betAmount;
        // The reported previous bet is current, which is the user's bet when none was given.
        if (fromButtonPress)
        {
            if (OnBetChange != null)
            {
                OnBetChange(current, betAmount, hasLowerBet, hasHigherBet);
            }
        }
        else if (OnBetChangedAutomatically != null)
        {
            OnBetChangedAutomatically(current, betAmount, hasLowerBet, hasHigherBet);
        }
        return betAmount;
    }

    /// <summary>
    /// A machine counts as free spin if either its identifier or its config category equals the
    /// free spin type; with no current machine or no config it is false.
    /// </summary>
    public bool IsInFreeSpin()
    {
        return CurrentMachine != null && CurrentMachine.Config != null && (CurrentMachine.GetMachineIdentifier() == Engine.MachineConfig.MACHINE_TYPE_FREE_SPIN || this.CurrentMachine.Config.MachineCategory == Engine.MachineConfig.MACHINE_TYPE_FREE_SPIN);
    }

    /// <summary>
    /// Secondary machines are checked against a fixed bet of 1.0 instead of the user's bet, the
    /// same value GetValidMachine uses.
    /// </summary>
    private double GetBetAmount()
    {
        double result = UserManager.Instance.User.BetAmount;
        if (CurrentMachine != PrimaryMachine)
        {
            result = 1.0;
        }
        return result;
    }

    /// <summary>
    /// Sets CurrentMachine to GetValidMachine's choice and returns it only when it differs from
    /// before; null means no switch.
    /// </summary>
    public Engine.ISlotMachine DecideCurrentMachine(double bet)
    {
        Engine.ISlotMachine currentMachine = CurrentMachine;
        CurrentMachine = GetValidMachine(bet);
        if (currentMachine == CurrentMachine)
        {
            return null;
        }
        return CurrentMachine;
    }

    /// <summary>
    /// Takes the first secondary machine, in list order, that can spin with bet 1.0 and whose view
    /// matches the bet. On a progressive machine a bet at or above the jackpot minimum needs a
    /// progressive view; a lower bet, or a non-progressive machine, needs a non-progressive view.
    /// Example: minimum 1000 and bet 500 pick a non-progressive view. With no match the current
    /// machine is kept, and a current secondary machine that can no longer spin falls back to the
    /// primary.
    /// </summary>
    public Engine.ISlotMachine GetValidMachine(double bet)
    {
        Engine.User user = UserManager.Instance.User;
        Engine.ISlotMachine result = CurrentMachine;
        bool isProgressive = GameLogic.IsMachineProgressive(PrimaryMachine.Config.Name);
        Engine.ProgressiveJackpotConfig progressiveConfigForMachine = Engine.GameConfig.Instance.GetProgressiveConfigForMachine(Config.Name);
        foreach (Engine.ISlotMachine slotMachine in SecondaryMachines)
        {
            if (slotMachine.CanSpin(1.0, user))
            {
                if (isProgressive && bet >= progressiveConfigForMachine.MinBet)
                {
                    SimpleMachineFeature machineView = Root.GetMachineViewForMachine(slotMachine);
                    if (machineView != null && machineView.IsProgressive)
                    {
                        result = slotMachine;
                        break;
                    }
                }
                else
                {
                    SimpleMachineFeature machineView = Root.GetMachineViewForMachine(slotMachine);
                    if (machineView != null && !machineView.IsProgressive)
                    {
                        result = slotMachine;
                        break;
                    }
                }
            }
        }
        if (result != PrimaryMachine && !result.CanSpin(1.0, user))
        {
            result = PrimaryMachine;
        }
        return result;
    }

    /// <summary>
    /// Runs before the spin: records the machine in the session list without duplicates, bumps
    /// counters on the captured user, and logs the first-spin event and the heartbeat counts.
    /// </summary>
    private void LogSpinStat()
    {
        UserManager.Instance.LastMachineSpunInSession = Config.Name;
        if (!UserManager.Instance.MachinesPlayedThisSession.Contains(UserManager.Instance.LastMachineSpunInSession))
        {
            UserManager.Instance.MachinesPlayedThisSession.Add(UserManager.Instance.LastMachineSpunInSession);
        }
        User.Stats.SpinCount++;
        User.Stats.BetCount++;
        User.Stats.SumBets += User.BetAmount;
        // The flag keeps firstSpinClick to once until it is cleared.
        if (!User.Stats.HasSpunOnceThisSession)
        {
            this.User.Stats.HasSpunOnceThisSession = true;
            StatsManager.Instance.LogEvent(
                    "firstSpinClick",
                    new System.Collections.Generic.Dictionary<string, object>
                    {
                    {
                        "playerLevel",
                        this.User.Level.LevelNum.ToString()
                    },
                    {
                        "machine",
                        this.Config.Name
                    },
                    {
                        "betSize",
                        this.User.BetAmount.ToString()
                    },
                    {
                        "isFeatured",
                        UserManager.Instance.User.GetResource("isFeatured").Count == 1.0
                    }
                    },
                    false,
                    0L,
                    true);
        }
        // Only primary machine spins count as outflow (bet times the user's bet multiplier) and
        // raise the per-machine and per-session spin counters.
        if (CurrentMachine == PrimaryMachine)
        {
            StatsManager.Instance.AppendHeartbeatStatsData("Outflow", Config.Name, User.BetAmount * User.BetMultiplier);
            User.UpdateResource(new Engine.Resource
            {
                Name = Config.Name + "_SpinCount",
                Count = 1.0
            });
            User.UpdateResource(new Engine.Resource
            {
                Name = Config.Name + "_SpinCountSession",
                Count = 1.0
            });
        }
        // Free spins go to the Freespins counter and return early, so they are not counted under
        // Spins.
        if (this.IsInFreeSpin())
        {
            StatsManager.Instance.AppendHeartbeatStatsData("Freespins", Config.Name, 1.0);
            return;
        }
        StatsManager.Instance.AppendHeartbeatStatsData("Spins", Config.Name, 1.0);
    }

    /// <summary>
    /// Skipped for a null spin and for pre-free-spin wheel results. The win multiple is credits
    /// awarded divided by the bet, or 0 for a zero bet; for example 5,000 credits on a 100 bet is
    /// 50.
    /// </summary>
    private void TrackWinStat(Engine.Spin spin)
    {
        if (spin == null || spin.Result is Engine.PreFSWheelBonusResult)
        {
            return;
        }
        StatsManager.Instance.AppendHeartbeatStatsData("Inflow", Config.Name, Engine.ResourceEx.SumResource(spin.AllWinnings(), "Credits"));
        double winMultiple = 0.0;
        double creditsAwarded = spin.GetCreditsAwarded();
        if (spin.BetAmount > 0.0)
        {
            winMultiple = creditsAwarded / spin.BetAmount;
        }
        UserManager.Instance.User.Stats.TrackWinMultiplier(Config.Name, winMultiple);
        // Only the highest tier reached is counted. Example: with big, mega and ultra thresholds
        // of 10, 25 and 50, a 30x win counts as MegaWin only.
        if (winMultiple >= Config.UltraWinThreshold)
        {
            StatsManager.Instance.AppendHeartbeatStatsData("EpicWin", string.Empty, 1.0);
        }
        else if (winMultiple >= Config.MegaWinThreshold)
        {
            StatsManager.Instance.AppendHeartbeatStatsData("MegaWin", string.Empty, 1.0);
        }
        else if (winMultiple >= Config.BigWinThreshold)
        {
            StatsManager.Instance.AppendHeartbeatStatsData("BigWin", string.Empty, 1.0);
        }
        if (winMultiple > 0.0)
        {
            // Each winning line whose Payout has five entries adds one 5OfAKind count.
            foreach (Engine.Winning winning in spin.Result.Winnings)
            {
                if (winning is Engine.WinningLine && (winning as Engine.WinningLine).Payout.Count == 5)
                {
                    StatsManager.Instance.AppendHeartbeatStatsData("5OfAKind", string.Empty, 1.0);
                }
            }
        }
        System.Collections.Generic.List<string> tags = new System.Collections.Generic.List<string>();
        bool inFreeSpin = IsInFreeSpin();
        if (spin.Result.AnticipationResults != null && (spin.Result.AnticipationResults.Symbols.Count != 0 || spin.Result.AnticipationResults.SuperSymbols.Count != 0))
        {
            tags.Add("Anticipation");
        }
        // A positive balance of the machine's bet resource tags the spin FreeSpinAwarded outside
        // free spins and with the resource name during them.
        if (this.User.GetResource(CurrentMachine.GetBetResourceName()).Count > 0.0 && !inFreeSpin)
        {
            tags.Add("FreeSpinAwarded");
        }
        else if (this.User.GetResource(CurrentMachine.GetBetResourceName()).Count > 0.0)
        {
            tags.Add(CurrentMachine.GetBetResourceName());
        }
        // Joins the tags with single spaces and no trailing space, for example "Anticipation
        // FreeSpinAwarded".
        string tagText = string.Empty;
        int count = tags.Count;
        int index = 0;
        foreach (string tag in tags)
        {
            tagText += tag;
            if (index < count - 1)
            {
                tagText += " ";
            }
            index++;
        }
        // Unix time: seconds since 1970-01-01 00:00 UTC.
        System.DateTime unixEpoch = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
        // Rounded to whole seconds before going out with the spin record.
        double timestamp = System.Math.Round((System.DateTime.UtcNow - unixEpoch).TotalSeconds);
        StatsManager.Instance.AppendSpinStatsData(User.Stats.SpinCount, User.GetResource(Config.Name + "_SpinCount").Count, winMultiple, tagText, Config.Name, string.Empty, timestamp, User.BetAmount);
        // Recorded only while a tournament under the generated name exists, has started and has
        // not expired; a big win here means credits of at least BigWinThreshold times the bet.
        if (User.HasTournamentForMachine(TournamentManager.GenerateTournamentName()) && User.HasTournamantStarted(TournamentManager.GenerateTournamentName()) && !User.HasTournamantExpired(TournamentManager.GenerateTournamentName()))
        {
            User.RecordSpin(TournamentManager.GenerateTournamentName(), spin.BetAmount, creditsAwarded, creditsAwarded >= Config.BigWinThreshold * spin.BetAmount);
        }
    }

    /// <summary>
    /// The first matching type test wins, so a config passing several tests gets the earliest
    /// machine class listed. Unknown types log an error and return null, and only the two reel
    /// machine classes receive the feature params.
    /// </summary>
    private Engine.ISlotMachine CreateMachineForConfig(Engine.MachineConfig config)
    {
        System.Collections.Generic.List<Engine.ISlotFeatureParams> featureParams = new System.Collections.Generic.List<Engine.ISlotFeatureParams>();
        // PrimaryMachine is null only during the constructor's first call, so only the primary
        // gets breaking chains params: disabled unless a BreakChainsMission is active, then
        // enabled with the mission's layout index and a deep copy of its saved layout, or null
        // when there is none.
        if (PrimaryMachine == null)
        {
            Engine.BreakingChainsSlotFeatureParams chainsParams = new Engine.BreakingChainsSlotFeatureParams
            {
                IsEnabled = false
            };
            if (MissionManager.Instance.ActiveMission != null && MissionManager.Instance.ActiveMission is BreakChainsMission)
            {
                BreakChainsMission breakChainsMission = MissionManager.Instance.ActiveMission as BreakChainsMission;
                Engine.MissionData missionData = MissionManager.Instance.GetMissionData(UserManager.Instance.User, breakChainsMission);
                chainsParams = new Engine.BreakingChainsSlotFeatureParams
                {
                    IsEnabled = true,
                    LayoutIndex = breakChainsMission.ChainLayoutIndex,
                    Layout = (missionData.ChainLayout != null) ? missionData.ChainLayout.DeepCopy() : null
                };
            }
            featureParams.Add(chainsParams);
        }
        if (config is Engine.SingleLineSlotConfig)
        {
            return new Engine.SingleLineSlotMachine(config as Engine.SingleLineSlotConfig, featureParams);
        }
        if (config is Engine.SlotConfig)
        {
            return new Engine.SlotMachine(config as Engine.SlotConfig, null, featureParams);
        }
        if (config is Engine.PickRandomConfig)
        {
            return new Engine.PickRandomBonusMachine(config as Engine.PickRandomConfig);
        }
        if (config is Engine.FindPairConfig)
        {
            return new Engine.FindPairBonusMachine(config as Engine.FindPairConfig);
        }
        if (config is Engine.DealNoDealConfig)
        {
            return new Engine.DealNoDealBonusMachine(config as Engine.DealNoDealConfig);
        }
        if (config is Engine.MegaWheelConfig)
        {
            return new Engine.MegaWheelBonusMachine(config as Engine.MegaWheelConfig);
        }
        if (config is Engine.PreFSWheelConfig)
        {
            return new Engine.PreFSWheelBonusMachine(config as Engine.PreFSWheelConfig);
        }
        if (config is Engine.PickNConfig)
        {
            return new Engine.PickNBonusMachine(config as Engine.PickNConfig);
        }
        if (config is Engine.SimpleMemoryWheelConfig)
        {
            return new Engine.SimpleMemoryWheelBonusMachine(config as Engine.SimpleMemoryWheelConfig, false);
        }
        if (config is Engine.ConsumeOneConfig)
        {
            return new Engine.ConsumeOneResourceMachine(config as Engine.ConsumeOneConfig);
        }
        if (config is Engine.PickMatchThreeBonusConfig)
        {
            return new Engine.PickMatchThreeBonusMachine(config as Engine.PickMatchThreeBonusConfig);
        }
        UnityEngine.Debug.LogError("Failed to create machine for config");
        return null;
    }

    /// <summary>
    /// Sets the static overwrite and stores it in the user's overwrite resource, which PrespinSetup
    /// prefers to the static value; passing 0 turns the overwrite off for both PrespinSetup and
    /// PostSpinSetup.
    /// </summary>
    public static void OverwriteSeed(double seed)
    {
        SeedOverwrite = seed;
        Engine.User user = UserManager.Instance.User;
        user.SetResource(OVERWRITE_SEED_KEY, SeedOverwrite);
    }

    /// <summary>
    /// Chooses spinOptions.PRNG before a spin, in priority order: an overwritten seed, a remote
    /// buyer seed variant, FTUE seeds for players on tenure day 0, then a per-machine saved seed.
    /// When PRNG stays null, PostSpinSetup saves nothing.
    /// </summary>
    public static void PrespinSetup(Engine.SlotConfig config, Engine.SpinOptions spinOptions)
    {
        if (config == null)
        {
            return;
        }
        Engine.User user = UserManager.Instance.User;
        // The saved resource is used first because PostSpinSetup rewrites it after each spin; the
        // double is cast to uint for the generator.
        if (SeedOverwrite != 0.0)
        {
            if (user.Resources.ContainsKey(OVERWRITE_SEED_KEY))
                spinOptions.PRNG = new Engine.LCG((uint)user.GetResource(OVERWRITE_SEED_KEY).Count);
            else
                spinOptions.PRNG = new Engine.LCG((uint)SeedOverwrite);
        }
        else
        {
            // With a seed variant the buyer key keeps a running value per machine. If
            // IncrementSeedUse returns false the key is dropped and a random seed is used; without
            // the key, one of the variant's PostPurchase seeds is picked at random and saved. A
            // seed of 0 leaves PRNG unset.
            MachineSeedVariant seedVariant = RemoteSeedConfig.GetSeedVariant(UserManager.Instance, true);
            if (seedVariant != null)
            {
                string buyerSeedKey = "BuyerSeed_" + config.Name;
                uint seed = 0u;
                if (user.Resources.ContainsKey(buyerSeedKey))
                {
                    seed = (uint)user.GetResource(buyerSeedKey).Count;
                    if (!RemoteSeedConfig.IncrementSeedUse())
                    {
                        user.Resources.Remove(buyerSeedKey);
                        seed = (uint)new System.Random().Next();
                    }
                }
                else
                {
                    uint[] featureSeeds = seedVariant.GetFeatureSeeds(config.Name, "PostPurchase");
                    if (featureSeeds != null && featureSeeds.Length > 0)
                    {
                        seed = featureSeeds[UnityEngine.Random.Range(0, featureSeeds.Length)];
                        user.SetResource(buyerSeedKey, seed);
                    }
                }
                if (seed != 0)
                {
                    spinOptions.PRNG = new Engine.LCG(seed);
                }
            }
            else
            if (UserManager.Instance.GetExperiment("DisableFTUESeeds") <= 0)
            {
                string seedKey = "LastSeed_" + config.Name;
                bool seedSaved = user.Resources.ContainsKey(seedKey);

                // Selects the seed list variant from the NewPRNG3 experiment before SeedConfig is
                // read.
                config.SeedConfigVariants.SetVariant(UserManager.Instance.GetExperiment("NewPRNG3"));
                System.Collections.Generic.List<uint> seeds = config.SeedConfig;
                int tenureDays = (int)UserManager.Instance.GetPlayerTenureDays();
                double ftueSpinCount = user.GetResource("FTUESpinCount").Count;
                // The FTUE cap is 150 spins by default, replaced by the game config value unless
                // that is -1; the BigHit_FTUESeeds experiment overrides both with 150 or 500.
                int maxFtueSeedSpins = 150;
                if (Engine.GameConfig.Instance.MaxFtueSeedsSpins != -1)
                {
                    maxFtueSeedSpins = Engine.GameConfig.Instance.MaxFtueSeedsSpins;
                }
                if (UserManager.Instance.GetExperiment("BigHit_FTUESeeds") == 1)
                {
                    maxFtueSeedSpins = 150;
                }
                if (UserManager.Instance.GetExperiment("BigHit_FTUESeeds") == 2)
                {
                    maxFtueSeedSpins = 500;
                }
                if (user.UsedFTUESeeds == null)
                {
                    user.UsedFTUESeeds = new System.Collections.Generic.List<uint>();
                }
                // FTUE seeds apply only on tenure day 0, with a non-empty list and at most the cap
                // spins so far; the counter is read before it is incremented.
                if (tenureDays == 0 && seeds != null && seeds.Count > 0 && ftueSpinCount <= maxFtueSeedSpins)
                {
                    spinOptions.UsingFTUESeed = true;
                    user.UpdateResource(new Engine.Resource
                    {
                        Name = "FTUESpinCount",
                        Count = 1.0
                    });
                    // A fresh seed is drawn when none is saved and on counts 0, 150, 300 and so
                    // on; at counts 1 to 149 the saved last value continues the sequence.
                    if (seedSaved && ftueSpinCount % 150.0 != 0.0)
                    {
                        spinOptions.PRNG = new Engine.LCG((uint)user.GetResource(seedKey).Count);
                    }
                    else
                    {
                        bool foundUnusedSeed = false;
                        uint ftueSeed = 1u;
                        // Draws until an unused seed turns up; once every seed in the list has been
                        // used, they are all used again.
                        if (seeds.TrueForAll(user.UsedFTUESeeds.Contains))
                        {
                            // Without this reset the draw loop below could never find an unused
                            // seed.
                            user.UsedFTUESeeds.Clear();
                        }
                        System.Random random = new System.Random();
                        while (!foundUnusedSeed)
                        {
                            ftueSeed = seeds[random.Next(seeds.Count)];
                            foundUnusedSeed = !user.UsedFTUESeeds.Contains(ftueSeed);
                        }
                        user.UsedFTUESeeds.Add(ftueSeed);
                        user.SetResource("FTUESeed_" + config.Name, ftueSeed);
                        spinOptions.PRNG = new Engine.LCG(ftueSeed);
                    }
                }
                else if (!user.Resources.ContainsKey("Seed_" + config.Name))
                {
                    // Outside FTUE, a machine without a Seed_ resource gets a random seed once,
                    // and that first spin uses it directly.
                    int randomSeed = new System.Random().Next();
                    user.SetResource("Seed_" + config.Name, randomSeed);
                    spinOptions.PRNG = new Engine.LCG((uint)randomSeed);
                    UnityEngine.Debug.Log("Created new seed: " + randomSeed);
                }
                else if (seedSaved)
                {
                    // Later spins continue from the LastSeed_ value PostSpinSetup saved; if Seed_
                    // exists without a LastSeed_ value, PRNG stays unset.
                    spinOptions.PRNG = new Engine.LCG((uint)user.GetResource(seedKey).Count);
                }
            }
        }
    }

    /// <summary>
    /// Saves the generator's last value for the next PrespinSetup: under the overwrite key while an
    /// overwrite is active, under the buyer key when the user has one for this machine, otherwise
    /// under LastSeed_. Does nothing when no PRNG was set.
    /// </summary>
    public static void PostSpinSetup(Engine.SlotConfig config, Engine.SpinOptions spinOptions)
    {
        if (spinOptions.PRNG == null)
        {
            return;
        }
        Engine.User user = UserManager.Instance.User;
        uint lastValue = spinOptions.PRNG.LastValue;

        if (SeedOverwrite != 0.0)
        {
            user.SetResource(OVERWRITE_SEED_KEY, lastValue);
        }
        else
        {
            string buyerSeedKey = "BuyerSeed_" + config.Name;
            if (user.Resources.ContainsKey(buyerSeedKey))
            {
                user.SetResource(buyerSeedKey, lastValue);
            }
            else
            {
                user.SetResource("LastSeed_" + config.Name, lastValue);
            }
        }
    }
}
