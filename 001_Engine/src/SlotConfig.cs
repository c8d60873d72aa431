using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Engine.Config;
using Excel;

namespace Engine
{
    /// <summary>
    /// A reel slot machine's settings, with its symbols, reels, paylines and anticipation rules
    /// kept per variant. The tab readers here serve every slot config. Each tab with a header row
    /// names its columns; a column whose header names a property of the thing read fills it.
    /// </summary>
    public class SlotConfig : MachineConfig
    {
        public SlotConfig()
        {
            PaylineVariants = new ExperimentalConfig<List<Payline>>();
            SymbolVariants = new ExperimentalConfig<List<Symbol>>();
            LayoutVariants = new ExperimentalConfig<WeightedMachineLayout>();
            AnticipationVariant = new ExperimentalConfig<List<Anticipation>>();
            SeedConfigVariants = new ExperimentalConfig<List<uint>>();
            MysterySymbolConfigs = new List<MysterySymbolConfig>();
            ChainLayouts = new List<ChainLayout>();
        }

        /// <summary>
        /// Reads a multi-line machine's workbook. The tabs it shares with the single-line workbook
        /// (Machine, Symbols, Reel, Anticipation, Sounds, Seeds, Chains) are read as there; its
        /// own tabs are plain, each with a header row: Paylines (a payline a row, the row it reads
        /// on each reel), Payouts (Symbol, Type, Count, RewardType, Amount, IsFixed), and
        /// LockedReels, LockedReelsMultiplier, Racing, FlushVFX, WildBurstOption,
        /// WildBurstPositionWeight, WildBurstShape (one row) and RandomWildMultiplierOption, whose
        /// headers name the properties of their rows.
        /// </summary>
        public SlotConfig(Stream fileStream) : this()
        {
            using (IExcelDataReader excelReader = ExcelReaderFactory.CreateBinaryReader(fileStream, ReadOption.Strict))
            {
                do
                {
                    KeyValuePair<string, int> sheet = TryParseSheetVariant(excelReader.Name);
                    switch (sheet.Key)
                    {
                        case "Machine":
                            PopulateMachineConfig(excelReader);
                            CheckMachineConfig();
                            break;
                        case "Symbols":
                            PopulateSymbols(excelReader, sheet.Value);
                            break;
                        case "Reel":
                            PopulateReelConfig(excelReader, sheet.Value);
                            break;
                        case "Anticipation":
                            PopulateAnticipationTable(excelReader, sheet.Value);
                            break;
                        case "Sounds":
                            PopulateSoundTable(excelReader);
                            break;
                        case "Seeds":
                            PopulateSeedConfig(excelReader, sheet.Value);
                            break;
                        case "Chains":
                            PopulateChainConfig(excelReader, sheet.Value);
                            break;
                        case "Paylines":
                            PopulatePaylines(excelReader);
                            break;
                        case "Payouts":
                            PopulatePayouts(excelReader, sheet.Value);
                            break;
                        case "LockedReels":
                            LockedReelsConfigs = ReadTable<LockedReelsConfig>(excelReader, sheet.Key);
                            break;
                        case "LockedReelsMultiplier":
                            LockedReelsMultiplierConfigs = ReadTable<LockedReelsMultiplierConfig>(excelReader, sheet.Key);
                            break;
                        case "Racing":
                            RacingConfigs = ReadTable<RacingConfig>(excelReader, sheet.Key);
                            break;
                        case "FlushVFX":
                            FlushVFXConfigs = ReadTable<FlushVFXConfig>(excelReader, sheet.Key);
                            break;
                        case "WildBurstOption":
                            WildBurstOptions = ReadTable<WildBurstOption>(excelReader, sheet.Key);
                            break;
                        case "WildBurstPositionWeight":
                            WildBurstPositionWeights = ReadTable<WildBurstPositionWeight>(excelReader, sheet.Key);
                            break;
                        case "WildBurstShape":
                            WildBurstShape = ReadTable<WildBurstShape>(excelReader, sheet.Key).First();
                            break;
                        case "RandomWildMultiplierOption":
                            RandomWildMultiplierOptions = ReadTable<RandomWildMultiplierOption>(excelReader, sheet.Key);
                            break;
                    }
                } while (excelReader.NextResult());
            }
        }

        public virtual List<Payout> Payouts { get; set; }

        public int ReelCount { get; set; }
        public int VisibleSymbolsPerReel { get; set; }
        public int MachineVariants { get; set; }
        public float SpinningSpeed { get; set; }
        public float SpinTimeBeforeFirstStop { get; set; }
        public float SpinTimeBetweenEachStop { get; set; }
        public float AccelerationTime { get; set; }
        public float DecelerationTime { get; set; }
        public bool ScalingBet { get; set; }
        public List<string> symbolBG { get; set; }
        public float AnticiationSpinTimeBetweenEachStop { get; set; }
        public float AnticipationDecelerationTime { get; set; }
        public float AnticipationSpinningSpeed { get; set; }
        public string SpinSound { get; set; }
        public string StopSound { get; set; }
        public double BigWinThreshold { get; set; }
        public double MegaWinThreshold { get; set; }
        public double UltraWinThreshold { get; set; }
        public bool QuickBigWinAnimation { get; set; }
        public bool TransitionAutoSpin { get; set; }
        public bool AnticipationSpinDisabled { get; set; }
        public bool StickyWinningReset { get; set; }
        public string StickyPattern { get; set; }
        public string MachineType { get; set; }
        public List<WinSound> WinSounds { get; set; }

        public ExperimentalConfig<List<Payline>> PaylineVariants { get; set; }
        public ExperimentalConfig<List<Symbol>> SymbolVariants { get; set; }
        public ExperimentalConfig<WeightedMachineLayout> LayoutVariants { get; set; }
        public ExperimentalConfig<List<Anticipation>> AnticipationVariant { get; set; }
        public ExperimentalConfig<List<uint>> SeedConfigVariants { get; set; }
        public List<MysterySymbolConfig> MysterySymbolConfigs { get; set; }
        public List<MultiScatterJackpotConfig> MultiScatterJackpotConfigs { get; set; }
        public List<ChainLayout> ChainLayouts { get; set; }

        /// <summary>
        /// The teases a spin may play before its reels stop, from the Hype tab.
        /// </summary>
        public List<Hype> Hypes { get; set; }
        public List<LockedReelsConfig> LockedReelsConfigs { get; set; }
        public List<LockedReelsMultiplierConfig> LockedReelsMultiplierConfigs { get; set; }
        public List<SuperSymbol> SuperSymbols { get; set; }
        public List<RacingConfig> RacingConfigs { get; set; }
        public List<FlushVFXConfig> FlushVFXConfigs { get; set; }

        /// <summary>
        /// How many wild bursts a spin has (by weight), the cells a burst lands on (by weight), and
        /// the shape of wilds each burst spreads from its cell.
        /// </summary>
        public List<WildBurstOption> WildBurstOptions { get; set; }
        public List<WildBurstPositionWeight> WildBurstPositionWeights { get; set; }
        public WildBurstShape WildBurstShape { get; set; }

        /// <summary>
        /// The multipliers (by weight) that a spin's line wins holding a wild are paid with.
        /// </summary>
        public List<RandomWildMultiplierOption> RandomWildMultiplierOptions { get; set; }

        /// <summary>
        /// A symbol's scatter value at each of its levels, keyed by symbol name.
        /// </summary>
        public Dictionary<string, List<double>> SymbolLevels { get; set; }

        public WeightedMachineLayout Layout
        {
            get { return LayoutVariants.Current; }
        }

        public List<Payline> Paylines
        {
            get { return PaylineVariants.Current; }
        }

        public List<Anticipation> Anticipation
        {
            get { return AnticipationVariant.Current; }
        }

        public List<Symbol> Symbols
        {
            get { return SymbolVariants.Current; }
        }

        public List<uint> SeedConfig
        {
            get { return SeedConfigVariants.Current; }
        }

        /// <summary>
        /// Starts every symbol's multi hit-sound cycle again from its first sound.
        /// </summary>
        public void ResetSymbolHitCounts()
        {
            foreach (Symbol symbol in Symbols)
            {
                symbol.ResetHitCount();
            }
        }

        /// <summary>
        /// Splits a tab name into its type and variant: "Payouts1" gives ("Payouts", 1) and a name
        /// without trailing digits is variant 0.
        /// </summary>
        public KeyValuePair<string, int> TryParseSheetVariant(string sheetName)
        {
            int start = sheetName.Length;
            while (start > 0 && char.IsDigit(sheetName[start - 1]))
            {
                start--;
            }

            int variant = start < sheetName.Length ? int.Parse(sheetName.Substring(start)) : 0;
            return new KeyValuePair<string, int>(sheetName.Substring(0, start), variant);
        }

        /// <summary>
        /// True when value is the exact name of one of T's values.
        /// </summary>
        public bool TryParseEnum<T>(string value, out T result) where T : struct
        {
            return Enum.TryParse(value, out result) && Enum.IsDefined(typeof(T), result);
        }

        public void CheckMachineConfig()
        {
            if (ReelCount <= 0 || VisibleSymbolsPerReel <= 0)
            {
                throw new Exception(string.Format("Machine {0} needs at least one reel and one visible row, but has {1} reels of {2}", Name, ReelCount, VisibleSymbolsPerReel));
            }

            if (string.IsNullOrEmpty(Name) || string.IsNullOrEmpty(BetResource))
            {
                throw new Exception("Machine tab must give the machine a Name and a BetResource");
            }
        }

        /// <summary>
        /// Makes the payout for a Payouts or Loss row from the variant's symbols. Type is Line,
        /// Set or Unordered (symbol names separated by ':'), Scatter or IndependantScatter. Returns
        /// null for any other type.
        /// </summary>
        public Payout CreatePayout(string symbol, string type, string machineCategory, int count, string rewardType, double amount, bool isFixed, int variant, string soundSet, int paylineIndex)
        {
            List<Symbol> symbols = SymbolVariants.ConfigData[variant];
            Payout payout;
            switch (type)
            {
                case "Line":
                    payout = new LinePayout();
                    break;
                case "Set":
                    SetLinePayout setPayout = new SetLinePayout();
                    setPayout.PopulateSet(symbol, symbols);
                    payout = setPayout;
                    break;
                case "Unordered":
                    UnorderedLinePayout unorderedPayout = new UnorderedLinePayout();
                    unorderedPayout.PopulateSet(symbol, symbols);
                    payout = unorderedPayout;
                    break;
                case "Scatter":
                    payout = new ScatterPayout();
                    break;
                case "IndependantScatter":
                    payout = new IndependantScatterPayout();
                    break;
                default:
                    return null;
            }

            if (payout.Symbol == null)
            {
                payout.Symbol = symbols.FirstOrDefault(s => s.Name == symbol);
                if (payout.Symbol == null)
                {
                    throw new Exception("Couldnt find symbol " + symbol + " for a " + type + " payout");
                }
            }

            payout.Type = type;
            payout.Count = count;
            payout.RewardType = rewardType;
            payout.Amount = amount;
            payout.FixedPayout = isFixed;
            return payout;
        }

        /// <summary>
        /// Reads a Symbols tab: a header row of Symbol property names (Name is required), then one
        /// symbol a row.
        /// </summary>
        public void PopulateSymbols(IExcelDataReader excelReader, int variant)
        {
            List<Symbol> symbols = new List<Symbol>();
            Dictionary<int, PropertyInfo> columns = ReadHeader(excelReader, typeof(Symbol), "Symbols");
            if (!columns.Values.Any(p => p.Name == "Name"))
            {
                throw new Exception("Symbols tab does not contain a column header named Name");
            }

            while (excelReader.Read())
            {
                if (excelReader.IsDBNull(0))
                {
                    continue;
                }

                Symbol symbol = new Symbol();
                ReadRow(excelReader, columns, symbol);
                symbols.Add(symbol);
            }

            if (SymbolVariants.ConfigData.Count != variant)
            {
                throw new Exception("Symbols tabs are not in order");
            }

            SymbolVariants.ConfigData.Add(symbols);
        }

        /// <summary>
        /// Reads an Anticipation tab: a header row, then one rule a row. The Type column picks the
        /// rule (Line, SetLine, OrderedLine or SuperSymbol) and the Symbols column names its
        /// symbols from the variant's Symbols tab, separated by ':'. The other columns are
        /// Anticipation properties: Count, SkipWild, HitSound, MatchSound and
        /// RequiredSymbolCountForVFX.
        /// </summary>
        public void PopulateAnticipationTable(IExcelDataReader excelReader, int variant)
        {
            List<Anticipation> anticipations = ReadRules<Anticipation>(excelReader, variant, "Anticipation");
            if (AnticipationVariant.ConfigData.Count != variant)
            {
                throw new Exception("Anticipation tabs are not in order");
            }

            AnticipationVariant.ConfigData.Add(anticipations);
        }

        /// <summary>
        /// Reads a Hype tab, laid out as the Anticipation tab: Type (Line, SetLine or OrderedLine),
        /// Symbols, then Hype properties such as Count, HypeType, HypeSeconds and HitSound.
        /// </summary>
        public void PopulateHypeTable(IExcelDataReader excelReader, int variant)
        {
            Hypes = ReadRules<Hype>(excelReader, variant, "Hype");
        }

        /// <summary>
        /// Reads a Sounds tab: a header row, then one win band a row (MinWin, MaxWin, and the
        /// stings separated by ':'). The tab replaces the default bands.
        /// </summary>
        public void PopulateSoundTable(IExcelDataReader excelReader)
        {
            WinSounds = new List<WinSound>();
            excelReader.Read();
            while (excelReader.Read())
            {
                if (excelReader.IsDBNull(0))
                {
                    continue;
                }

                WinSounds.Add(new WinSound()
                {
                    MinWin = excelReader.GetDouble(0),
                    MaxWin = excelReader.GetDouble(1),
                    SoundNames = excelReader.GetString(2).Split(':')
                });
            }
        }

        /// <summary>
        /// Reads a Seeds tab: a header row, then one seed a row in column 0.
        /// </summary>
        public void PopulateSeedConfig(IExcelDataReader excelReader, int variant)
        {
            List<uint> seeds = new List<uint>();
            excelReader.Read();
            while (excelReader.Read())
            {
                if (!excelReader.IsDBNull(0))
                {
                    seeds.Add((uint)excelReader.GetInt64(0));
                }
            }

            if (SeedConfigVariants.ConfigData.Count != variant)
            {
                throw new Exception("Seeds tabs are not in order");
            }

            SeedConfigVariants.ConfigData.Add(seeds);
        }

        /// <summary>
        /// Reads a Mystery tab: a header row, then a mystery symbol's name and its substitutes
        /// separated by ':' on each row.
        /// </summary>
        public void PopulateMysteryConfig(IExcelDataReader excelReader, int variant)
        {
            excelReader.Read();
            while (excelReader.Read())
            {
                if (excelReader.IsDBNull(0))
                {
                    continue;
                }

                MysterySymbolConfigs.Add(new MysterySymbolConfig()
                {
                    SymbolName = excelReader.GetString(0),
                    Substitutes = new List<string>(excelReader.GetString(1).Split(':'))
                });
            }
        }

        /// <summary>
        /// Reads a Chains tab: chain layouts drawn as they show on the reels, one row of the window
        /// a row and one reel a column, each cell the number of chains on it (empty is 0). An
        /// empty row ends a layout.
        /// </summary>
        public void PopulateChainConfig(IExcelDataReader excelReader, int variant)
        {
            List<int[]> rows = new List<int[]>();
            bool more = true;
            while (more)
            {
                more = excelReader.Read();
                bool emptyRow = true;
                int[] row = new int[ReelCount];
                for (int x = 0; more && x < ReelCount; ++x)
                {
                    if (!excelReader.IsDBNull(x))
                    {
                        row[x] = excelReader.GetInt32(x);
                        emptyRow = false;
                    }
                }

                if (!emptyRow)
                {
                    rows.Add(row);
                }
                else if (rows.Count > 0)
                {
                    ChainLayout layout = new ChainLayout(ReelCount, rows.Count);
                    for (int y = 0; y < rows.Count; ++y)
                    {
                        for (int x = 0; x < ReelCount; ++x)
                        {
                            layout.Grid[x][y] = rows[y][x];
                        }
                    }
                    layout.TotalChainCount = layout.CurrentChainCount;
                    ChainLayouts.Add(layout);
                    rows.Clear();
                }
            }
        }

        /// <summary>
        /// Reads a Paylines tab: a header row, then one payline a row, whose column i gives the
        /// row it reads on reel i.
        /// </summary>
        private void PopulatePaylines(IExcelDataReader excelReader)
        {
            List<Payline> paylines = new List<Payline>();
            excelReader.Read();
            while (excelReader.Read())
            {
                if (excelReader.IsDBNull(0))
                {
                    continue;
                }

                Payline payline = new Payline(paylines.Count, ReelCount, VisibleSymbolsPerReel);
                for (int reel = 0; reel < ReelCount; ++reel)
                {
                    payline.Mask[reel][excelReader.GetInt32(reel)] = true;
                }
                paylines.Add(payline);
            }
            PaylineVariants.ConfigData.Add(paylines);
        }

        /// <summary>
        /// Reads a plain Payouts tab: a header row, then Symbol, Type, Count, RewardType, Amount
        /// and IsFixed on each row.
        /// </summary>
        private void PopulatePayouts(IExcelDataReader excelReader, int variant)
        {
            Payouts = new List<Payout>();
            excelReader.Read();
            while (excelReader.Read())
            {
                if (excelReader.IsDBNull(0))
                {
                    continue;
                }

                Payouts.Add(CreatePayout(excelReader.GetString(0), excelReader.GetString(1), MachineCategory, excelReader.GetInt32(2),
                    excelReader.GetString(3), excelReader.GetDouble(4), excelReader.GetBoolean(5), variant, "default", -1));
            }
        }

        /// <summary>
        /// Reads a tab whose header row names properties of T, one T a row.
        /// </summary>
        private static List<T> ReadTable<T>(IExcelDataReader excelReader, string tab) where T : new()
        {
            List<T> rows = new List<T>();
            Dictionary<int, PropertyInfo> columns = ReadHeader(excelReader, typeof(T), tab);
            while (excelReader.Read())
            {
                if (!excelReader.IsDBNull(0))
                {
                    T row = new T();
                    ReadRow(excelReader, columns, row);
                    rows.Add(row);
                }
            }
            return rows;
        }

        /// <summary>
        /// Reads one Reel tab. Each row holds one stop for each reel, and each column is one reel
        /// strip. Symbols are looked up in the Symbols tab for the same variant, so that tab has to
        /// be read first.
        /// </summary>
        protected void PopulateReelConfig(IExcelDataReader excelReader, int variant)
        {
            var symbols = new List<string[]>();

            // This switches the current symbol set to this variant, so the lookup below finds
            // symbols from the matching Symbols tab.
            SymbolVariants.SetVariant(variant);

            while (excelReader.Read())
            {
                if (excelReader.IsDBNull(0))
                {
                    continue;
                }

                var symbolsColumns = new List<string>();
                for (int i = 0; i < ReelCount; ++i)
                {
                    // The first empty cell ends the row. Reels to the right of it get no stop from
                    // this row, so reel strips can have different lengths.
                    if (excelReader.IsDBNull(i))
                    {
                        break;
                    }

                    symbolsColumns.Add(excelReader.GetString(i));
                }

                symbols.Add(symbolsColumns.ToArray());
            }

            WeightedMachineLayout machineLayout = new WeightedMachineLayout();

            // Create our layout
            for (int i = 0; i < ReelCount; ++i)
            {
                machineLayout.Add(new WeightedReelLayout());
            }

            foreach (var columns in symbols)
            {
                for (int i = 0; i < ReelCount; ++i)
                {
                    // Skips reels that this row did not reach, because the row ended early at an
                    // empty cell.
                    if (i >= columns.Length)
                    {
                        continue;
                    }

                    string symbolName = columns[i];
                    string shiftType = null;
                    int subPos = 0;
                    int totalSub = 0;

                    // This is used with anticipation, look for the colon separator
                    if (symbolName.Contains(":"))
                    {
                        var pieces = symbolName.Split(':');
                        symbolName = pieces[0];
                        subPos = Convert.ToInt32(pieces[1]);
                        totalSub = Convert.ToInt32(pieces[2]);

                        if (pieces.Length > 3)
                        {
                            shiftType = pieces[3];
                        }
                    }

                    Symbol symbol = SymbolVariants.Current.FirstOrDefault(s => s.Name == symbolName);
                    if (symbol != null)
                    {
                        var weightedSymbol = new WeightedSymbol { Symbol = symbol, SubPiecePosition = subPos, TotalPieces = totalSub, ShiftType = shiftType };

                        machineLayout[i].Add(weightedSymbol);
                    }
                    else
                    {
                        // Every reel cell must name a symbol from this variant's Symbols tab.
                        // Names are matched exactly, including case.
                        throw new Exception("Couldnt find symbol " + columns[i] + " defined in Reel tab");
                    }

                }
            }

            // Reel tabs must come in variant order, just like the payout and loss tabs.
            if (LayoutVariants.ConfigData.Count != variant)
            {
                throw new Exception("Reel tabs are not in order");
            }

            LayoutVariants.ConfigData.Add(machineLayout);
        }

        /// <summary>
        /// Reads rule rows whose Type column names the rule's class, Type followed by the tab's
        /// name (Line on the Hype tab is LineHype), and whose Symbols column names its symbols.
        /// </summary>
        private List<T> ReadRules<T>(IExcelDataReader excelReader, int variant, string tab) where T : class
        {
            List<T> rules = new List<T>();
            Dictionary<int, PropertyInfo> columns = ReadHeader(excelReader, typeof(T), tab, "Type");
            int typeColumn = columns.First(c => c.Value == null).Key;
            int symbolsColumn = columns.First(c => c.Value != null && c.Value.Name == "Symbols").Key;
            PropertyInfo symbols = columns[symbolsColumn];
            columns.Remove(typeColumn);
            columns.Remove(symbolsColumn);

            while (excelReader.Read())
            {
                if (excelReader.IsDBNull(0))
                {
                    continue;
                }

                string type = excelReader.GetString(typeColumn);
                Type ruleType = typeof(T).Assembly.GetType("Engine." + type + tab);
                if (ruleType == null || !typeof(T).IsAssignableFrom(ruleType))
                {
                    throw new Exception("Unknown " + tab + " type " + type);
                }

                T rule = (T)Activator.CreateInstance(ruleType);
                ReadRow(excelReader, columns, rule);
                symbols.SetValue(rule, FindSymbols(excelReader.GetString(symbolsColumn), variant), null);
                rules.Add(rule);
            }
            return rules;
        }

        private List<Symbol> FindSymbols(string names, int variant)
        {
            List<Symbol> symbols = new List<Symbol>();
            foreach (string name in names.Split(':'))
            {
                Symbol symbol = SymbolVariants.ConfigData[variant].FirstOrDefault(s => s.Name == name);
                if (symbol == null)
                {
                    throw new Exception("Couldnt find symbol " + name + " for variant " + variant);
                }
                symbols.Add(symbol);
            }
            return symbols;
        }

        /// <summary>
        /// Maps each header cell to the writable property of that name; a header in
        /// extraColumns maps to null. Any other header is refused.
        /// </summary>
        private static Dictionary<int, PropertyInfo> ReadHeader(IExcelDataReader excelReader, Type type, string tab, params string[] extraColumns)
        {
            Dictionary<int, PropertyInfo> columns = new Dictionary<int, PropertyInfo>();
            excelReader.Read();
            for (int i = 0; i < excelReader.FieldCount; i++)
            {
                string header = excelReader.GetString(i);
                if (string.IsNullOrEmpty(header))
                {
                    continue;
                }

                PropertyInfo property = type.GetProperty(header, BindingFlags.Public | BindingFlags.Instance);
                if (extraColumns.Contains(header))
                {
                    columns.Add(i, null);
                }
                else if (property != null && property.CanWrite)
                {
                    columns.Add(i, property);
                }
                else
                {
                    throw new Exception(tab + " tab has an unknown column header " + header);
                }
            }

            foreach (string extra in extraColumns)
            {
                if (!columns.ContainsValue(null))
                {
                    throw new Exception(tab + " tab does not contain a column header named " + extra);
                }
            }
            return columns;
        }

        private static void ReadRow(IExcelDataReader excelReader, Dictionary<int, PropertyInfo> columns, object target)
        {
            foreach (KeyValuePair<int, PropertyInfo> column in columns)
            {
                if (!excelReader.IsDBNull(column.Key))
                {
                    SetFromCell(target, column.Value, excelReader, column.Key);
                }
            }
        }
    }
}
