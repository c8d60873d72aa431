/*
 * Builds a single-line slot machine configuration from a binary Excel workbook stream. The
 * constructor first sets fixed defaults, then walks every sheet. It splits each sheet name into a
 * kind and a variant number and hands the sheet to a reader for that kind. The payout and loss
 * readers defined here map a header row to column indexes, then turn each data row into a config
 * entry and append the finished list to the matching ExperimentalConfig, so sheets of one kind
 * must arrive in variant order. Once the workbook is read, the per-kind variant counts are checked
 * against MachineVariants.
 */
using System;
using System.Collections.Generic;
using Engine.Config;
using Excel;
using Symbol = Engine.Symbol;
using System.IO;
using System.Linq;

namespace Engine
{
    /// <summary>
    /// A slot config with one payline across the middle row, whose payout and loss rows also carry
    /// per-row shift, hype, wild, mystery and replay chances read from the workbook.
    /// </summary>
    public class SingleLineSlotConfig : SlotConfig
    {
        /// <summary>
        /// One list of payout rows per variant; PopulatePayoutConfig appends one list per Payouts
        /// tab, so the list at index n belongs to variant n.
        /// </summary>
        public ExperimentalConfig<List<SingleLinePayoutConfig>> PayoutConfigs = new ExperimentalConfig<List<SingleLinePayoutConfig>>();

        /// <summary>
        /// One list of loss rows per variant, filled by PopulateLossConfig in the same indexed way
        /// as PayoutConfigs.
        /// </summary>
        public ExperimentalConfig<List<SingleLineLossConfig>> LossConfigVariants = new ExperimentalConfig<List<SingleLineLossConfig>>();

        /// <summary>
        /// Returns whichever payout list PayoutConfigs currently selects, so changing the selected
        /// variant changes what this returns.
        /// </summary>
        public List<SingleLinePayoutConfig> LinePayouts
        { 
            get { return PayoutConfigs.Current; }
        }

        /// <summary>
        /// Returns whichever loss list LossConfigVariants currently selects.
        /// </summary>
        public List<SingleLineLossConfig> LossConfigs
        {
            get { return LossConfigVariants.Current; }
        }

        public bool AllowDuplicateResultsForLosses { get; set; }

        /// <summary>
        /// Builds a new list on every read by taking the Payout of each current entry in order, and
        /// returns null rather than an empty list when no current variant list exists; entries
        /// added by PopulatePayoutConfig never hold a null Payout, because it throws first.
        /// </summary>
        public override List<Payout> Payouts
        {
            get 
            {
                if (PayoutConfigs.Current == null)
                {
                    return null;
                }

                // Need this to convert from a list of SingleLinePayouts to Payouts
                List<Payout> list = new List<Payout>();

                foreach (var slPayout in PayoutConfigs.Current)
                {
                    list.Add(slPayout.Payout);
                }

                return list;
            }
        }
        /// <summary>
        /// Assigns fixed defaults before the workbook is read; the three WinSounds entries split
        /// their colon-separated strings into sound name arrays for the win bands 0 to 4, 4 to 9
        /// and 9 to 100.
        /// </summary>
        public SingleLineSlotConfig(Stream fileStream)
        {
            Name = "TestMachine";
            BetResource = "Credits";
            MachineCategory = MachineConfig.MACHINE_TYPE_SINGLE_LINE;
            MinLevel = 1;
            MinBet = 10;
            ReelCount = 3;
            VisibleSymbolsPerReel = 5;
            SpinningSpeed = 12;
            SpinTimeBeforeFirstStop = 0.4f;
            SpinTimeBetweenEachStop = 0.375f;
            AccelerationTime = 0.05f;
            DecelerationTime = 1f;
            ScalingBet = true;
            symbolBG = new List<string>();
            AnticiationSpinTimeBetweenEachStop = 1.1f;
            AnticipationDecelerationTime = 2;
            AnticipationSpinningSpeed = 18;
            SpinSound = "SpinningLoop";
            StopSound = "StopClick";
            BigWinThreshold = 9;
            MegaWinThreshold = 15;
            UltraWinThreshold = 25;
            QuickBigWinAnimation = true;
            WinSounds = new List<WinSound>();
            WinSounds.Add(new WinSound() { MinWin = 0, MaxWin = 4, SoundNames = "sting_lowpay_a:sting_lowpay_b:sting_lowpay_c:sting_lowpay_d:sting_highpay_e".Split(':') });
            WinSounds.Add(new WinSound() { MinWin = 4, MaxWin = 9, SoundNames = "sting_highpay_a:sting_highpay_b:sting_highpay_c:sting_highpay_d:sting_highpay_e".Split(':') });
            WinSounds.Add(new WinSound() { MinWin = 9, MaxWin = 100, SoundNames = "sting_bigwin_1:sting_bigwin_2:sting_bigwin_3".Split(':') });

            // Opens the stream as a binary workbook in strict mode and disposes the reader when
            // the block ends; the do-while handles the sheet the reader starts on before
            // NextResult advances, so the first sheet is not skipped.
            using (IExcelDataReader excelReader = ExcelReaderFactory.CreateBinaryReader(fileStream, ReadOption.Strict))
            {
                do
                {
                    // The key is the sheet kind and the value its variant index; kinds the switch
                    // does not list are ignored.
                    var sheet = TryParseSheetVariant(excelReader.Name);

                    var sheetType = sheet.Key;
                    int variant = sheet.Value;
 
                    switch (sheetType)
                    {
                        case "Machine":
                            PopulateMachineConfig(excelReader);

                            // Create a single payline using the size of the slot config
                            Payline payline = new Payline(0, ReelCount, VisibleSymbolsPerReel);
                            // The row is the integer half of the visible row count: with 5 visible
                            // rows, 5 / 2 is 2, so row 2, the centre of rows 0 to 4, is marked on
                            // every reel. Building the payline after PopulateMachineConfig means
                            // it uses the reel and row counts in force at that point.
                            int middle = (int)Math.Ceiling((double)(VisibleSymbolsPerReel / 2));
                            for (int i = 0; i < ReelCount; ++i)
                            {
                                payline.Mask[i][middle] = true;
                            }

                            List<Payline> paylineList = new List<Payline>() { payline };

                            // Clearing first leaves exactly this one payline list in place, so if
                            // several Machine tabs are read the last one's payline replaces
                            // earlier ones.
                            PaylineVariants.ConfigData.Clear();
                            PaylineVariants.ConfigData.Add(paylineList);

                            CheckMachineConfig();

                            break;
                        case "Symbols":
                            PopulateSymbols(excelReader, variant);
                            break;
                        case "Reel":
                            PopulateReelConfig(excelReader, variant);
                            break;
                        case "Payouts":
                            PopulatePayoutConfig(excelReader, variant);
                            break;
                        case "Anticipation":
                            PopulateAnticipationTable(excelReader, variant);
                            break;
                        case "Hype":
                            PopulateHypeTable(excelReader, variant);
                            break;
                        case "Sounds":
                            PopulateSoundTable(excelReader);
                            break;
                        case "Loss":
                            PopulateLossConfig(excelReader, variant);
                            break;
                        case "Seeds":
                            PopulateSeedConfig(excelReader, variant);
                            break;
                        case "Mystery":
                            PopulateMysteryConfig(excelReader, variant);
                            break;
                        case "Chains":
                            PopulateChainConfig(excelReader, variant);
                            break;
                    }
                } while (excelReader.NextResult());
            }

            // These checks run only when MachineVariants is above zero, and then each checked
            // config must hold exactly that many lists; for example MachineVariants 2 needs two
            // Payouts tabs and two Loss tabs. Hype, Sounds, Seeds, Mystery and Chains data is not
            // counted.
            if (MachineVariants > 0)
            {
                if (SymbolVariants.ConfigData.Count != MachineVariants)
                {
                    throw new Exception(string.Format("Symbol tabs not equal to the number of machine variants. Found {0} but expected {1}", SymbolVariants.ConfigData.Count, MachineVariants));
                }

                if (LayoutVariants.ConfigData.Count != MachineVariants)
                {
                    throw new Exception(string.Format("Reel tabs not equal to the number of machine variants. Found {0} but expected {1}", LayoutVariants.ConfigData.Count, MachineVariants));
                }

                if (PayoutConfigs.ConfigData.Count != MachineVariants)
                {
                    throw new Exception(string.Format("Payout tabs not equal to the number of machine variants. Found {0} but expected {1}", PayoutConfigs.ConfigData.Count, MachineVariants));
                }

                if (LossConfigVariants.ConfigData.Count != MachineVariants)
                {
                    throw new Exception(string.Format("Loss tabs not equal to the number of machine variants. Found {0} but expected {1}", LossConfigVariants.ConfigData.Count, MachineVariants));
                }

                if (AnticipationVariant.ConfigData.Count != MachineVariants)
                {
                    throw new Exception(string.Format("Anticipation tabs not equal to the number of machine variants. Found {0} but expected {1}", AnticipationVariant.ConfigData.Count, MachineVariants));
                }
            }
        }
        /// <summary>
        /// Reads one Loss tab: the first row maps header names to column indexes, each later row
        /// becomes a SingleLineLossConfig, and the finished list is appended as the next loss
        /// variant.
        /// </summary>
        private void PopulateLossConfig(IExcelDataReader excelReader, int variant)
        {
            // Get a list of all HypeTypes, also create a list with additional loss columns
            string[] hypeTypes = HypeTypeHelper.AllTypes().Select(h => h.ToString()).ToArray();
            string[] losscolumns = new string[]
            {
                "Symbol",
                "Type",
                "Count",
                "OptionalPatternMatch",
                "Chance",
            };
            // Optional columns: one per hype type plus the NoWild and shift columns. They are
            // recognised by name but not required.
            string[] totalLossColumns = hypeTypes
                .Concat(new string[]
                {
                    "NoWild", "NoShift", "Shift1","Shift2","Shift3"
                })
                .ToArray();
            string[] impliedColumns = losscolumns.Concat(totalLossColumns).ToArray();

            List<SingleLineLossConfig> list = new List<SingleLineLossConfig>();

            Dictionary<string, int> columns = new Dictionary<string, int>();
            Dictionary<WildPayout, int> wildColumns = new Dictionary<WildPayout, int>();

            excelReader.Read();
            for (int i = 0; i < excelReader.FieldCount; i++)
            {
                var str = excelReader.GetString(i);
                if (string.IsNullOrEmpty(str))
                {
                    continue;
                }

                // Known names are matched before the Wild prefix, so NoWild maps by name; a
                // repeated known header makes the string-keyed Add throw.
                if (impliedColumns.Contains(str))
                {
                    columns.Add(str, i);
                }
                else if (str.StartsWith("Wild"))
                {
                    // The multiplier is the run of digits right after the four-letter prefix:
                    // Wild2x gives length 1 and multiplier 2, and Wild10 gives 10, while a bare
                    // Wild gives an empty substring that fails to parse and throws.
                    int length = str.Length - 4;
                    for (int j = 4; j < str.Length; j++)
                    {
                        if (!char.IsDigit(str[j]))
                        {
                            length = j - 4;
                            break;
                        }
                    }

                    int mult = 1;
                    if (int.TryParse(str.Substring(4, length), out mult))
                    {
                        wildColumns.Add(new WildPayout { Multiplier = mult }, i);
                    }
                    else
                    {
                        throw new Exception("Unable to parse wild multiplier from column header: " + str);
                    }
                }
            }

            // Only the five basic loss columns are mandatory; if one is missing, the load stops
            // with an exception that names it.
            foreach (var req in losscolumns)
            {
                if (!columns.ContainsKey(req))
                {
                    throw new Exception("SlotConfig Loss tab does not contain a column header named " + req);
                }
            }

            while (excelReader.Read())
            {
                // Rows whose first cell is empty are skipped, whatever header the first column
                // carries.
                if (excelReader.IsDBNull(0))
                {
                    continue;
                }

                var symbol = excelReader.GetString(columns[losscolumns[0]]);
                var type = excelReader.GetString(columns[losscolumns[1]]);
                var count = excelReader.GetInt32(columns[losscolumns[2]]);
                var pattern = excelReader.GetString(columns[losscolumns[3]]);
                SingleLineLossConfig.PatternType patternType = SingleLineLossConfig.PatternType.Default;

                // An empty pattern cell keeps PatternType.Default; any other text must parse as a
                // PatternType or the load throws.
                if (!string.IsNullOrEmpty(pattern) && !TryParseEnum<SingleLineLossConfig.PatternType>(pattern, out patternType))
                {
                    throw new Exception("Unknown OptionalPatternMatch " + pattern);
                }

                double lossChance = 0.0;
                // An empty Chance cell leaves the loss chance at 0.
                if (!excelReader.IsDBNull(columns[losscolumns[4]]))
                {
                    lossChance = excelReader.GetDouble(columns[losscolumns[4]]);
                }

                var noWild = 0.0;
                bool definesWildChances = false;
                // The presence of a NoWild header, not its cell value, turns on the wild sum check
                // below; an empty NoWild cell counts as 0.
                if (columns.ContainsKey("NoWild"))
                {
                    definesWildChances = true;

                    if (!excelReader.IsDBNull(columns["NoWild"]))
                    {
                        noWild = excelReader.GetDouble(columns["NoWild"]);
                    }
                }

                // Only hype types with both a column and a non-empty cell get an entry, so an
                // absent key means no value was given.
                Dictionary<HypeType, double> specialHitlist = new Dictionary<HypeType, double>();
                foreach (var ht in HypeTypeHelper.AllTypes())
                {
                    if (columns.ContainsKey(ht.ToString()))
                    {
                        int pos = columns[ht.ToString()];
                        if (!excelReader.IsDBNull(pos))
                        {
                            specialHitlist[ht] = excelReader.GetDouble(pos);
                        }
                    }
                }

                // Slots start at -1 so that an unset shift bucket is left out of the sum below,
                // which adds only positive values.
                double[] shiftBuckets = { -1, -1, -1, -1, 1 };
                foreach (ShiftChance bucket in Enum.GetValues(typeof(ShiftChance)))
                {
                    if (columns.ContainsKey(bucket.ToString()))
                    {
                        int index = columns[bucket.ToString()];
                        if (!excelReader.IsDBNull(index))
                        {
                            shiftBuckets[(int)bucket] = excelReader.GetDouble(index);
                        }
                    }
                }

                // Worked example: cells of 0.1 and 0.2 in two of the first four slots, with the
                // rest unset, give a sum of 0.3, and 1 - 0.3 = 0.7 is then written to the
                // ShiftChance.No slot; a sum above 1 throws instead.
                var shiftSum = 0.0;
                for (int i = 0; i < 4; ++i)
                {
                    if (shiftBuckets[i] > 0.0)
                    {
                        shiftSum += shiftBuckets[i];
                    }
                }

                if (shiftSum > 1.0)
                {
                    throw new Exception("Sum for shift chance on loss " + symbol + " is " + shiftSum.ToString("P6") + " which is greater than 100%");
                }

                shiftBuckets[(int)ShiftChance.No] = 1.0 - shiftSum;

                List<WildPayout> wildChances = new List<WildPayout>();
                double wildChanceSum = 0;

                // Each Wild column gives every loss row one entry, with chance 0 when its cell is
                // empty.
                foreach (var kv in wildColumns)
                {
                    double wildChance = 0.0;
                    if (!excelReader.IsDBNull(kv.Value))
                    {
                        wildChance = excelReader.GetDouble(kv.Value);
                    }

                    wildChanceSum += wildChance;

                    wildChances.Add(new WildPayout { Multiplier = kv.Key.Multiplier, Chance = wildChance });
                }

                // When a NoWild header exists, NoWild plus all wild chances must come within 1e-9
                // of 1: NoWild 0.7 with Wild2 0.2 and Wild5 0.1 passes, while 0.7 and 0.2 alone
                // make 90% and throw. Without that header, the wild chances are stored unchecked.
                double total = noWild + wildChanceSum;
                if (definesWildChances && Math.Abs(total - 1) > 1e-9)
                {
                    throw new Exception(string.Format("Loss config {0} no wild chance + wild chance equals: {1} when it should be 100%. NoWildChance={2}, WithWildChance={3}", symbol, total.ToString("P"), noWild, wildChanceSum));
                }

                // Loss payouts are created with no reward type, a zero amount and not fixed,
                // unlike payout rows, which pass those values from the sheet.
                list.Add(new SingleLineLossConfig
                {
                    Payout = CreatePayout(symbol, type, MachineCategory, count, null, 0, false, variant, "default", -1),
                    OptionalPatternType = patternType,
                    LossChance = lossChance,
                    NoWild = noWild,
                    WildChances = wildChances,
                    HypeChance = specialHitlist,
                    ShiftBuckets = shiftBuckets,
                    DefinesWildChances = definesWildChances
                });
            }
            // The stored list count acts as the expected variant: the first Loss tab must carry
            // variant 0, the next 1, and so on; a gap or a reordering throws.
            if (LossConfigVariants.ConfigData.Count != variant)
            {
                throw new Exception("Variants not in order for Loss tab");
            }

            LossConfigVariants.ConfigData.Add(list);
        }
        /// <summary>
        /// Reads one Payouts tab the same way as a Loss tab, adding a priority, overall and
        /// standard hit rates, and per-multiplier mystery and replay chances, then appends the list
        /// as the next payout variant.
        /// </summary>
        private void PopulatePayoutConfig(IExcelDataReader excelReader, int variant)
        {
            List<SingleLinePayoutConfig> list = new List<SingleLinePayoutConfig>();

            string[] hypeTypes = HypeTypeHelper.AllTypes().Select(h => h.ToString()).ToArray();
            string[] columns = new string[]
            {
                "Symbol",
                "Type",
                "Count",
                "RewardType",
                "Amount",
                "IsFixed",
                "OverallHit",
                "StandardHit"
            };
            string[] otherColumns = hypeTypes
                .Concat(new string[]
                {
                    "Priority", "NoShift", "Shift1","Shift2","Shift3"
                })
                .ToArray();
            string[] impliedColumns = columns.Concat(otherColumns).ToArray();

            var nameToColumn = new Dictionary<string, int>();
            var wildColumns = new Dictionary<WildPayout, int>();
            var mysteryColumns = new Dictionary<int, int>();
            var replayColumns = new Dictionary<ReplayPayout, int>();

            excelReader.Read();
            for (int i = 0; i < excelReader.FieldCount; i++)
            {
                var str = excelReader.GetString(i);
                if (string.IsNullOrEmpty(str))
                {
                    continue;
                }

                if (impliedColumns.Contains(str))
                {
                    nameToColumn.Add(str, i);
                }
                else if (str.StartsWith("Wild"))
                {
                    int length = str.Length - 4;
                    for (int j = 4; j < str.Length; j++)
                    {
                        if (!char.IsDigit(str[j]))
                        {
                            length = j - 4;
                            break;
                        }
                    }

                    int mult = 1;
                    if (int.TryParse(str.Substring(4, length), out mult))
                    {
                        wildColumns.Add(new WildPayout { Multiplier = mult }, i);
                    }
                    else
                    {
                        throw new Exception("Unable to parse wild multiplier from column header: " + str);
                    }
                }
                else if (str.StartsWith("Mystery"))
                {
                    // Mystery headers follow the Wild rule with a seven-letter prefix and are
                    // keyed by plain int, so Mystery3 maps key 3, and a second Mystery3 header
                    // makes Add throw.
                    int length = str.Length - 7;
                    for (int j = 7; j < str.Length; j++)
                    {
                        if (!char.IsDigit(str[j]))
                        {
                            length = j - 7;
                            break;
                        }
                    }

                    int mult = 1;
                    if (int.TryParse(str.Substring(7, length), out mult))
                    {
                        mysteryColumns.Add(mult, i);
                    }
                    else
                    {
                        throw new Exception("Unable to parse mystery multiplier from column header: " + str);
                    }
                }
                else if (str.StartsWith("Replay"))
                {
                    // Replay headers follow the same rule with a six-letter prefix, so Replay2
                    // gives a ReplayCount of 2.
                    int length = str.Length - 6;
                    for (int j = 6; j < str.Length; j++)
                    {
                        if (!char.IsDigit(str[j]))
                        {
                            length = j - 6;
                            break;
                        }
                    }

                    int count = 1;
                    if (int.TryParse(str.Substring(6, length), out count))
                    {
                        replayColumns.Add(new ReplayPayout { ReplayCount = count }, i);
                    }
                    else
                    {
                        throw new Exception("Unable to parse replay count from column header: " + str);
                    }
                }
            }

            // The eight base columns are mandatory; hype, priority, shift, wild, mystery and
            // replay columns are optional.
            foreach (var req in columns)
            {
                if (!nameToColumn.ContainsKey(req))
                {
                    throw new Exception("SlotConfig does not contain a column header named " + req);
                }
            }

            while (excelReader.Read())
            {
                if (excelReader.IsDBNull(0))
                {
                    continue;
                }

                SingleLinePayoutConfig slPayout = new SingleLinePayoutConfig();
                var symbol = excelReader.GetString(nameToColumn["Symbol"]);
                var type = excelReader.GetString(nameToColumn["Type"]);
                // These base cells are read with no empty-cell check, unlike the optional columns
                // below, which fall back to defaults.
                var count = excelReader.GetInt32(nameToColumn["Count"]);
                var reward = excelReader.GetString(nameToColumn["RewardType"]);
                var amount = excelReader.GetDouble(nameToColumn["Amount"]);
                var isFixed = excelReader.GetBoolean(nameToColumn["IsFixed"]);

                // Priority defaults to 0 when its column is missing or its cell is empty.
                var priority = 0;
                if (nameToColumn.ContainsKey("Priority"))
                {
                    int pos = nameToColumn["Priority"];
                    if (!excelReader.IsDBNull(pos))
                    {
                        priority = excelReader.GetInt32(pos);
                    }
                }

                // All the buckets we require so we know the shift direction
                foreach (ShiftChance bucket in Enum.GetValues(typeof(ShiftChance)))
                {
                    if (nameToColumn.ContainsKey(bucket.ToString()))
                    {
                        int index = nameToColumn[bucket.ToString()];
                        if (!excelReader.IsDBNull(index))
                        {
                            slPayout.ShiftBuckets[(int)bucket] = excelReader.GetDouble(index);
                        }
                    }
                }

                slPayout.Payout = CreatePayout(symbol, type, MachineCategory, count, reward, amount, isFixed, variant, "default", -1);

                // We need for both the standard hit and overall hit
                slPayout.OverallHit = excelReader.GetDouble(nameToColumn["OverallHit"]);
                slPayout.StandardHit = excelReader.GetDouble(nameToColumn["StandardHit"]);

                slPayout.Priority = priority;
                    
                // Same shift rule as for losses, except that the starting values of ShiftBuckets
                // come from SingleLinePayoutConfig instead of being set here.
                var shiftSum = 0.0;
                for (int i = 0; i < 4; ++i)
                {
                    if (slPayout.ShiftBuckets[i] > 0.0)
                    {
                        shiftSum += slPayout.ShiftBuckets[i];
                    }
                }

                if (shiftSum > 1.0 && slPayout.Payout != null)
                {
                    throw new Exception("Sum for shift chance on payout " + slPayout.Payout.ToString() + " is " + shiftSum.ToString("P6") + " which is greater than 100%");
                }

                slPayout.ShiftBuckets[(int)ShiftChance.No] = 1.0 - shiftSum;

                // This tab also needs the same special hitlist
                slPayout.HypeChance = new Dictionary<HypeType, double>();
                foreach (var ht in HypeTypeHelper.AllTypes())
                {
                    if (nameToColumn.ContainsKey(ht.ToString()))
                    {
                        int pos = nameToColumn[ht.ToString()];
                        if (!excelReader.IsDBNull(pos))
                        {
                            slPayout.HypeChance[ht] = excelReader.GetDouble(pos);
                        }
                    }
                }

                // CreatePayout returns null for a type it does not recognise. This check comes
                // after the shift check above, which leaves a null payout to it.
                if (slPayout.Payout == null)
                {
                    throw new Exception("Unknown payout type \"" + type + "\"");
                }

                // Negative hit rates are rejected; zero is allowed.
                if (slPayout.OverallHit < 0)
                {
                    throw new Exception("Overall hit on payout " + symbol + " is bad");
                }

                if (slPayout.StandardHit < 0)
                {
                    throw new Exception("Standard hit on payout " + symbol + " is bad");
                }

                slPayout.WildChances = new List<WildPayout>();

                foreach (var kv in wildColumns)
                {
                    double wildChance = 0.0;
                    if (!excelReader.IsDBNull(kv.Value))
                    {
                        wildChance = excelReader.GetDouble(kv.Value);
                    }

                    double mysteryChance = 0;
                    // Mystery chance is paired with a wild column by integer multiplier: with
                    // Wild3 and Mystery3 headers, the wild entry for multiplier 3 takes the
                    // mystery cell's value, while a Mystery column with no matching Wild column is
                    // never read.
                    int mult = (int)kv.Key.Multiplier;
                    if (mysteryColumns.ContainsKey(mult))
                    {
                        int col = mysteryColumns[mult];
                        if (!excelReader.IsDBNull(col))
                        {
                            mysteryChance = excelReader.GetDouble(col);
                        }
                    }

                    slPayout.WildChances.Add(new WildPayout { Multiplier = kv.Key.Multiplier, Chance = wildChance, MysteryChance = mysteryChance });
                }

                slPayout.ReplayChances = new List<ReplayPayout>();
                // Each row gets one replay entry per Replay column, with chance 0 for an empty
                // cell.
                foreach (var kv in replayColumns)
                {
                    double replayChance = 0.0;
                    if (!excelReader.IsDBNull(kv.Value))
                    {
                        replayChance = excelReader.GetDouble(kv.Value);
                    }

                    slPayout.ReplayChances.Add(new ReplayPayout { ReplayCount = kv.Key.ReplayCount, Chance = replayChance });
                }

                list.Add(slPayout);
            }

            // Same ordering rule as the Loss tab: this tab's variant must equal the number of
            // payout lists already stored.
            if (PayoutConfigs.ConfigData.Count != variant)
            {
                throw new Exception("Variants not in order for Payouts tab");
            }

            PayoutConfigs.ConfigData.Add(list);
        }
    }
}
