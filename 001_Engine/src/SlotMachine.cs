using System;
using System.Collections.Generic;
using System.Linq;
using Engine.Config;

namespace Engine
{
    /// <summary>
    /// The machine for a plain SlotConfig: every reel of Layout stops at a stop drawn with equal
    /// chance, each payline of Paylines pays its best LinePayout and each scatter symbol its best
    /// ScatterPayout. A config with LockedReelsConfigs starts a LockedReelsFeature, whose buffs
    /// hold their reels in place on the spins after a trigger, and one with RacingConfigs starts a
    /// RacingFeature. A spin gives the flushes of the config's FlushVFXConfigs in its window, and
    /// plays the config's wild bursts, random wild multiplier and sticky wilds.
    /// </summary>
    public class SlotMachine : ISlotMachine
    {
        /// <summary>
        /// The managed band that a spin is played in.
        /// </summary>
        public enum ManagedMode
        {
        }

        private readonly List<ISlotFeature> features = new List<ISlotFeature>();
        private readonly Random rand;

        /// <summary>
        /// random is the machine's own generator for spins without a PRNG; null makes a new one.
        /// </summary>
        public SlotMachine(SlotConfig config, Random random, List<ISlotFeatureParams> featureParams)
        {
            Config = config;
            rand = random ?? new Random();

            BreakingChainsSlotFeatureParams bcParams = featureParams == null ? null : featureParams.OfType<BreakingChainsSlotFeatureParams>().FirstOrDefault();
            if (bcParams != null && bcParams.IsEnabled)
            {
                ChainLayout startingLayout = BreakingChainsSlotFeature.GetStartingLayout(config, bcParams);
                if (startingLayout != null)
                {
                    features.Add(new BreakingChainsSlotFeature(startingLayout.DeepCopy()));
                }
            }

            if (config.LockedReelsConfigs != null && config.LockedReelsConfigs.Count > 0)
            {
                features.Add(new LockedReelsFeature(config));
            }

            if (config.RacingConfigs != null && config.RacingConfigs.Count > 0)
            {
                features.Add(new RacingFeature(config.RacingConfigs[0]));
            }
        }

        public SlotConfig Config { get; private set; }

        public bool CanSpin(double bet, User user)
        {
            // A free-spin machine's spin costs one unit whatever the multiplier, as Spin takes it.
            return (Config.MachineCategory == MachineConfig.MACHINE_TYPE_FREE_SPIN ? bet : bet * user.BetMultiplier) <= user.GetResource(Config.BetResource).Count;
        }

        public Spin Spin(double bet, User user, SpinOptions options)
        {
            bet *= user.BetMultiplier;
            // A free spin costs one unit of the machine's bet resource instead of the bet.
            double cost = options.FreeSpin ? 1 : bet;
            user.UpdateResource(new Resource() { Name = Config.BetResource, Count = -cost });

            Spin spin = new Spin() { User = user, BetAmount = bet, SpinOptions = options };
            SpinResult result = spin.Result;
            result.SpinCost = new Resource() { Name = Config.BetResource, Count = -cost };
            result.SpinExp = GameConfig.Instance.ManagedGameConfig.NoExpOnSpin ? 0 : user.Level.ExpSpinMultiplier * bet * options.ExpMultiplier;
            user.UpdateResource(new Resource() { Name = "Exp", Count = result.SpinExp });
            result.FinalPositions = DrawStops(user, options);
            result.PositionShifts = new List<int>(new int[Config.ReelCount]);
            result.MachineSymbols = GetWindow(result.FinalPositions);
            HoldStickyWilds(result, user);
            AddWildBursts(result, options);
            result.AnticipationResults = new AnticipationResults()
            {
                Reels = new List<int>(),
                Symbols = new List<Point2>(),
                SuperSymbols = new List<SuperSymbolAnticipationResult>()
            };

            foreach (ISlotFeature feature in features)
            {
                feature.PreSpinUpdate(result.MachineSymbols, user);
            }

            AddLineWins(result);
            MultiplyWildWins(result, options);
            AddScatterWins(result);
            AddFlushes(result);
            StickNewWilds(result, user);

            foreach (ISlotFeature feature in features)
            {
                feature.PostSpinUpdate(result, user);
            }

            user.UpdateResources(spin.AllWinnings());

            foreach (ISlotFeature feature in features)
            {
                feature.PostResourceGrantedUpdate(result, user);
            }

            // The buffs that the spin gave are this machine's.
            foreach (Buff buff in user.BuffManager.ActiveBuffs.Where(b => b.MachineName == null))
            {
                buff.MachineName = Config.Name;
            }

            return spin;
        }

        public string GetMachineIdentifier()
        {
            return Config.MachineCategory;
        }

        public string GetBetResourceName()
        {
            return Config.BetResource;
        }

        public T GetFeature<T>() where T : ISlotFeature
        {
            return features.OfType<T>().FirstOrDefault();
        }

        public void AddFeature(ISlotFeature feature)
        {
            if (feature != null)
            {
                features.Add(feature);
            }
        }

        /// <summary>
        /// The top visible stop of each reel. A reel held by one of the machine's locked-reel buffs
        /// with turns left stays at the buff's stop and spends a turn; a buff with none left ended
        /// its run on the last spin and is dropped.
        /// </summary>
        private List<int> DrawStops(User user, SpinOptions options)
        {
            List<LockedReelBuff> buffs = user.BuffManager.GetLockedReels(Config.Name).ToList();
            foreach (LockedReelBuff buff in buffs.Where(b => b.TurnsRemaining <= 0))
            {
                user.BuffManager.ActiveBuffs.Remove(buff);
            }

            List<int> stops = new List<int>();
            for (int reel = 0; reel < Config.ReelCount; ++reel)
            {
                LockedReelBuff locked = buffs.FirstOrDefault(b => b.ReelIndex == reel && b.TurnsRemaining > 0);
                if (locked != null)
                {
                    stops.Add(locked.ReelPosition);
                    locked.TurnsRemaining--;
                }
                else
                {
                    stops.Add((int)(NextDouble(options) * Config.Layout[reel].Count));
                }
            }
            return stops;
        }

        /// <summary>
        /// A draw in [0, 1) from the spin's PRNG, or from the machine's own generator without one.
        /// </summary>
        private double NextDouble(SpinOptions options)
        {
            return options.PRNG != null ? options.PRNG.NextDouble() : rand.NextDouble();
        }

        private T DrawByWeight<T>(List<T> items, Func<T, int> weightOf, SpinOptions options)
        {
            WeightedTable<T> table = new WeightedTable<T>(weightOf, items);
            return table.Select((int)(NextDouble(options) * table.Sum));
        }

        /// <summary>
        /// On a machine whose StickyPattern is "Wilds", the wilds stuck by its earlier spins show
        /// in the window again.
        /// </summary>
        private void HoldStickyWilds(SpinResult result, User user)
        {
            if (Config.StickyPattern != "Wilds")
            {
                return;
            }

            foreach (StickySymbolBuff sticky in user.BuffManager.GetValidActiveBuffs(Config.Name, Config.BetResource).OfType<StickySymbolBuff>())
            {
                result.MachineSymbols[sticky.X][Config.VisibleSymbolsPerReel - 1 - sticky.Y] = sticky.StuckSymbol;
            }
        }

        /// <summary>
        /// Each wild in the window of a "Wilds" sticky machine that is not stuck yet sticks for the
        /// rest of the round, as a buff that counts its row from the bottom.
        /// </summary>
        private void StickNewWilds(SpinResult result, User user)
        {
            if (Config.StickyPattern != "Wilds")
            {
                return;
            }

            List<StickySymbolBuff> stuck = user.BuffManager.GetValidActiveBuffs(Config.Name, Config.BetResource).OfType<StickySymbolBuff>().ToList();
            for (int reel = 0; reel < result.MachineSymbols.Count; ++reel)
            {
                for (int row = 0; row < result.MachineSymbols[reel].Count; ++row)
                {
                    int y = Config.VisibleSymbolsPerReel - 1 - row;
                    if (result.MachineSymbols[reel][row].IsWild() && !stuck.Any(b => b.X == reel && b.Y == y))
                    {
                        user.BuffManager.ActiveBuffs.Add(new StickySymbolBuff() { X = reel, Y = y, StuckSymbol = result.MachineSymbols[reel][row] });
                    }
                }
            }
        }

        /// <summary>
        /// Draws how many wild bursts the spin has and the cell each lands on; the cells of the
        /// burst shape from there turn into the machine's wild before the lines are paid.
        /// </summary>
        private void AddWildBursts(SpinResult result, SpinOptions options)
        {
            if (Config.WildBurstOptions == null)
            {
                return;
            }

            int quantity = DrawByWeight(Config.WildBurstOptions, o => o.Weight, options).Quantity;
            if (quantity <= 0)
            {
                return;
            }

            WildBurstDisplayMechanic burst = new WildBurstDisplayMechanic()
            {
                Points = new List<Point>(),
                Shape = Config.WildBurstShape,
                WildSymbol = Config.Symbols.First(s => s.IsWild())
            };
            for (int i = 0; i < quantity; ++i)
            {
                WildBurstPositionWeight position = DrawByWeight(Config.WildBurstPositionWeights, p => p.Weight, options);
                burst.Points.Add(new Point(position.X, position.Y));
                for (int x = 0; x < burst.Shape.Width && position.X + x < Config.ReelCount; ++x)
                {
                    for (int y = 0; y < burst.Shape.Height && position.Y + y < Config.VisibleSymbolsPerReel; ++y)
                    {
                        if (burst.Shape.Grid[x, y])
                        {
                            result.MachineSymbols[position.X + x][position.Y + y] = burst.WildSymbol;
                        }
                    }
                }
            }
            result.DisplayMechanics.Add(burst);
        }

        /// <summary>
        /// Draws the spin's random wild multiplier; it multiplies each line win whose winning cells
        /// hold a wild, and is active in the spin when there is one.
        /// </summary>
        private void MultiplyWildWins(SpinResult result, SpinOptions options)
        {
            if (Config.RandomWildMultiplierOptions == null)
            {
                return;
            }

            RandomWildMultiplierDisplayMechanic mechanic = new RandomWildMultiplierDisplayMechanic()
            {
                Multiplier = DrawByWeight(Config.RandomWildMultiplierOptions, o => o.Weight, options).Multiplier
            };
            foreach (WinningLine win in result.Winnings.OfType<WinningLine>().Where(w => w.GetWinningPaylineSymbols(true).Any(s => s.Symbol.IsWild())))
            {
                win.Multiplier *= mechanic.Multiplier;
                mechanic.IsActiveInSpin = true;
            }
            result.DisplayMechanics.Add(mechanic);
        }

        private MachineSymbols GetWindow(List<int> stops)
        {
            MachineSymbols window = new MachineSymbols();
            for (int reel = 0; reel < stops.Count; ++reel)
            {
                WeightedReelLayout strip = Config.Layout[reel];
                ReelSymbols symbols = new ReelSymbols();
                for (int row = 0; row < Config.VisibleSymbolsPerReel; ++row)
                {
                    symbols.Add(strip[(stops[reel] + row) % strip.Count].Symbol);
                }
                window.Add(symbols);
            }
            return window;
        }

        /// <summary>
        /// Each payline pays the line payout that matches it and pays the most.
        /// </summary>
        private void AddLineWins(SpinResult result)
        {
            foreach (Payline payline in Config.Paylines)
            {
                PaylineSymbols line = payline.GetMaskedLine(result.MachineSymbols);
                LinePayout best = Config.Payouts.OfType<LinePayout>()
                    .Where(p => p.LineMatches(line))
                    .OrderByDescending(p => p.CalculatePayoutWithMultipliers(line, Config))
                    .FirstOrDefault();

                if (best != null)
                {
                    result.Winnings.Add(new WinningLine()
                    {
                        Payout = best,
                        Multiplier = best.FixedPayout ? 1 : line.GetMultiplierTotal(Config),
                        Symbols = line,
                        Payline = payline
                    });
                }
            }
        }

        /// <summary>
        /// Each flush config gives the runs of its symbol down a reel of the window that are at
        /// least its MinHeight tall.
        /// </summary>
        private void AddFlushes(SpinResult result)
        {
            foreach (FlushVFXConfig flush in Config.FlushVFXConfigs ?? new List<FlushVFXConfig>())
            {
                FlushVFXResult flushes = new FlushVFXResult();
                for (int reel = 0; reel < result.MachineSymbols.Count; ++reel)
                {
                    ReelSymbols symbols = result.MachineSymbols[reel];
                    for (int row = 0; row < symbols.Count; ++row)
                    {
                        int height = 0;
                        while (row + height < symbols.Count && symbols[row + height].Name == flush.SymbolName)
                        {
                            height++;
                        }
                        if (height >= flush.MinHeight && height > 0)
                        {
                            flushes.FlushSpawnData.Add(new FlushSpawnDatum() { X = reel, Y = row, Height = height });
                        }
                        row += height;
                    }
                }
                if (flushes.FlushSpawnData.Count > 0)
                {
                    result.FlushVFXResults.Add(flushes);
                }
            }
        }

        /// <summary>
        /// Each scatter symbol pays the scatter payout that its count reaches and pays the most.
        /// </summary>
        private void AddScatterWins(SpinResult result)
        {
            foreach (var group in Config.Payouts.OfType<ScatterPayout>().GroupBy(p => p.Symbol.Name))
            {
                ScatterPayout best = group.Where(p => p.GetScatterMatches(result.MachineSymbols, null) != null)
                    .OrderByDescending(p => p.Amount)
                    .FirstOrDefault();

                if (best != null)
                {
                    List<SymbolWithPosition> matches = best.GetScatterMatches(result.MachineSymbols, null);
                    result.Winnings.Add(new WinningScatter()
                    {
                        Payout = best,
                        Multiplier = 1,
                        Symbols = matches,
                        Matches = matches.Select(s => new Point2(s.x, s.y)).ToList()
                    });
                }
            }
        }
    }
}
