/*
 * Stats keeps per-user counters and running totals: install and play dates, purchase and spend
 * figures, spin and bet counts, and dictionaries of credit, generic, wheel-spin, VIP-point and
 * win-multiplier amounts keyed by source. Each Track method creates a missing key with 0 and then
 * adds the amount, so callers never register a source first. The copy constructor duplicates every
 * dictionary, including nested ones and each CreditFlowStatParams, so changes made through the
 * copy do not reach the source's collections.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Engine
{
    public class Stats
    {
        public DateTime? InstallDate { get; set; }
        public bool PayerStatus { get; set; }
        public bool PayerStatusVerified { get; set; }
        public int PayerVerifiedCount { get; set; }
        public DateTime? LastPlayed { get; set; }
        public DateTime? LastPlayedDay { get; set; }
        //payer features
        public double SumPurchases { get; set; }
        public DateTime? LastPurchase { get; set; }
        public double FirstPurchasePrice { get; set; }
        public int TotalTransactions { get; set; }
        public int? FirstPurchaseLevel { get; set; }
        public int? FirstPurchaseTenure { get; set; }
        public double TotalSpend { get; set; }
        //model features
        public DateTime? LastPossibleSessionEnd { get; set; }
        /// <summary>
        /// SpinCount, SumBets, BetCount and WheelSpinCount are set only by the constructors in this
        /// class; none of the Track methods updates them.
        /// </summary>
        public int SpinCount { get; set; }
        public double SumBets { get; set; }
        public int BetCount { get; set; }
        /// <summary>
        /// CreditInflow and CreditOutflow hold running totals per source, filled by TrackInflow and
        /// TrackOutflow; the matching StatParams dictionaries hold one CreditFlowStatParams for
        /// each of those same sources.
        /// </summary>
        public Dictionary<string, double> CreditInflow { get; set; }
        public Dictionary<string, double> CreditOutflow { get; set; }
        public Dictionary<string, CreditFlowStatParams> CreditInflowStatParams { get; set; }
        public Dictionary<string, CreditFlowStatParams> CreditOutflowStatParams { get; set; }
        public Dictionary<string, Dictionary<string, double>> GenericInflow { get; set; }
        public Dictionary<string, Dictionary<string, double>> GenericOutflow { get; set; }
        public Dictionary<string, double> SumWinMultipliers { get; set; }
        public int WheelSpinCount { get; set; }
        public Dictionary<string, double> WheelSpinInflow { get; set; }
        public Dictionary<string, double> VIPPointInflow { get; set; }
        public bool HasSpunOnceThisSession { get; set; }
        public bool SessionDataFlushed { get; set; }
        public int HighRollerTotalSpins { get; set; }
        public int HighRollerTierSpins { get; set; }
        public DateTime? HighRollerTierStartDate { get; set; }
        public string RegisteredEmail { get; set; }
        public bool IsHighRoller { get; set; }
        public int ChallengesCompleted { get; set; }


        /// <summary>
        /// Every dictionary is created empty here, which the Track methods and the copy constructor
        /// rely on; members not set here, such as PayerStatusVerified, LastPlayedDay,
        /// FirstPurchaseLevel and the high roller counters, keep their type defaults of false, 0 or
        /// null.
        /// </summary>
        public Stats()
        {
            InstallDate = null;
            PayerStatus = false;
            LastPlayed = null;
            SumPurchases = 0.0;
            LastPurchase = null;
            FirstPurchasePrice = 0.0;
            TotalTransactions = 0;
            TotalSpend = 0.0;
            SpinCount = 0;
            SumBets = 0.0;
            BetCount = 0;
            ChallengesCompleted = 0;
            CreditInflow = new Dictionary<string, double>();
            CreditOutflow = new Dictionary<string, double>();
            CreditInflowStatParams = new Dictionary<string, CreditFlowStatParams>();
            CreditOutflowStatParams = new Dictionary<string, CreditFlowStatParams>();
            SumWinMultipliers = new Dictionary<string, double>();
            WheelSpinCount = 0;
            WheelSpinInflow = new Dictionary<string, double>();
            VIPPointInflow = new Dictionary<string, double>();
            GenericInflow = new Dictionary<string, Dictionary<string, double>>();
            GenericOutflow = new Dictionary<string, Dictionary<string, double>>();
            HasSpunOnceThisSession = false;
            // SessionDataFlushed is the one flag that starts true; every other boolean starts
            // false.
            SessionDataFlushed = true;
            RegisteredEmail = string.Empty;
            IsHighRoller = false;
        }

        /// <summary>
        /// Every dictionary on source must be non-null, since each one is read to build the copy;
        /// value members and strings are assigned directly.
        /// </summary>
        public Stats(Stats source)
        {
            InstallDate = source.InstallDate;
            PayerStatus = source.PayerStatus;
            PayerStatusVerified = source.PayerStatusVerified;
            PayerVerifiedCount = source.PayerVerifiedCount;
            LastPlayed = source.LastPlayed;
            LastPlayedDay = source.LastPlayedDay;
            SumPurchases = source.SumPurchases;
            LastPurchase = source.LastPurchase;
            FirstPurchasePrice = source.FirstPurchasePrice;
            TotalTransactions = source.TotalTransactions;
            FirstPurchaseLevel = source.FirstPurchaseLevel;
            FirstPurchaseTenure = source.FirstPurchaseTenure;
            TotalSpend = source.TotalSpend;
            LastPossibleSessionEnd = source.LastPossibleSessionEnd;
            SpinCount = source.SpinCount;
            SumBets = source.SumBets;
            BetCount = source.BetCount;
            CreditInflow = new Dictionary<string, double>(source.CreditInflow);
            CreditOutflow = new Dictionary<string, double>(source.CreditOutflow);
            // Each CreditFlowStatParams value is deep-copied, so setting IsFeaturedMachine on the
            // copy leaves the source's entry unchanged.
            CreditInflowStatParams = source.CreditInflowStatParams.Select(pair => new KeyValuePair<string, CreditFlowStatParams>(pair.Key, pair.Value.DeepCopy())).ToDictionary(p => p.Key, p => p.Value);
            CreditOutflowStatParams = source.CreditOutflowStatParams.Select(pair => new KeyValuePair<string, CreditFlowStatParams>(pair.Key, pair.Value.DeepCopy())).ToDictionary(p => p.Key, p => p.Value);
            SumWinMultipliers = new Dictionary<string, double>(source.SumWinMultipliers);
            WheelSpinCount = source.WheelSpinCount;
            WheelSpinInflow = new Dictionary<string, double>(source.WheelSpinInflow);
            VIPPointInflow = new Dictionary<string, double>(source.VIPPointInflow);
            // Nested dictionaries are rebuilt per key; copying only the outer dictionary would
            // leave both Stats objects sharing the inner per-source totals.
            GenericInflow = new Dictionary<string, Dictionary<string, double>>();

            foreach (KeyValuePair<string, Dictionary<string, double>> kvp in source.GenericInflow)
            {
                GenericInflow[kvp.Key] = new Dictionary<string, double>(kvp.Value);
            }

            GenericOutflow = new Dictionary<string, Dictionary<string, double>>();

            foreach (KeyValuePair<string, Dictionary<string, double>> kvp in source.GenericOutflow)
            {
                GenericOutflow[kvp.Key] = new Dictionary<string, double>(kvp.Value);
            }

            HasSpunOnceThisSession = source.HasSpunOnceThisSession;
            SessionDataFlushed = source.SessionDataFlushed;
            HighRollerTotalSpins = source.HighRollerTotalSpins;
            HighRollerTierSpins = source.HighRollerTierSpins;
            HighRollerTierStartDate = source.HighRollerTierStartDate;
            RegisteredEmail = source.RegisteredEmail;
            IsHighRoller = source.IsHighRoller;
            ChallengesCompleted = source.ChallengesCompleted;
        }

        /// <summary>
        /// source is a top level string that observes a specific source (i.e. : spin, boost, bonus, etc)
        /// </summary>
        /// <param name="source"></param>
        /// <param name="amount"></param>
        /// <param name="isFeatured"></param>
        public void TrackInflow(string source, double amount, bool isFeatured)
        {
            // Adds amount to the running total for source and stores isFeatured from this call,
            // replacing any earlier flag; e.g. TrackInflow with spin, 100, true then spin, 50,
            // false leaves 150 with IsFeaturedMachine false.
            if (!CreditInflow.ContainsKey(source))
            {
                CreditInflow.Add(source, 0);
            }

            CreditInflow[source] += amount;

            if (!CreditInflowStatParams.ContainsKey(source))
            {
                // The stats entry is created apart from the total, so for sources tracked through
                // this method both dictionaries end up with the same keys.
                CreditInflowStatParams.Add(source, new CreditFlowStatParams());
            }

            CreditInflowStatParams[source].IsFeaturedMachine = isFeatured;
        }

        /// <summary>
        /// source is a top level string that observes a specific source (i.e. : spin, boost, bonus, etc)
        /// </summary>
        /// <param name="source"></param>
        /// <param name="amount"></param>
        /// <param name="isFeatured"></param>
        public void TrackOutflow(string source, double amount, bool isFeatured)
        {
            // Mirrors TrackInflow on the outflow dictionaries: the total for source grows by
            // amount and the featured flag takes the latest call's value.
            if (!CreditOutflow.ContainsKey(source))
            {
                CreditOutflow.Add(source, 0);
            }

            CreditOutflow[source] += amount;

            if (!CreditOutflowStatParams.ContainsKey(source))
            {
                CreditOutflowStatParams.Add(source, new CreditFlowStatParams());
            }

            CreditOutflowStatParams[source].IsFeaturedMachine = isFeatured;
        }

        /// <summary>
        /// Tracks inflow for generic resources. 
        /// PlayTimeMinutes { SpinXP, IntensityMeter }
        /// </summary>
        /// <param name="resourceName"></param>
        /// <param name="source"></param>
        /// <param name="amount"></param>
        public void TrackGenericInflow(string resourceName, string source, double amount)
        {
            // Totals are two-level, first by resource name and then by source; e.g. adding 5 then
            // 3 for PlayTimeMinutes from SpinXP leaves GenericInflow[PlayTimeMinutes][SpinXP] at
            // 8.
            if (!GenericInflow.ContainsKey(resourceName))
            {
                GenericInflow.Add(resourceName, new Dictionary<string, double>());
            }

            if (!GenericInflow[resourceName].ContainsKey(source))
            {
                GenericInflow[resourceName].Add(source, 0);
            }

            GenericInflow[resourceName][source] += amount;
        }

        /// <summary>
        /// Tracks outflow for generic resources. 
        /// PlayTimeMinutes { SpinXP, IntensityMeter }
        /// </summary>
        /// <param name="resourceName"></param>
        /// <param name="source"></param>
        /// <param name="amount"></param>
        public void TrackGenericOutflow(string resourceName, string source, double amount)
        {
            // Same two-level create-then-add steps as TrackGenericInflow, applied to the outflow
            // dictionary.
            if (!GenericOutflow.ContainsKey(resourceName))
            {
                GenericOutflow.Add(resourceName, new Dictionary<string, double>());
            }

            if (!GenericOutflow[resourceName].ContainsKey(source))
            {
                GenericOutflow[resourceName].Add(source, 0);
            }

            GenericOutflow[resourceName][source] += amount;
        }

        /// <summary>
        /// source is a top level string that observes a specific source group of winnings (i.e. : freespins, bonuses, etc)
        /// </summary>
        /// <param name="source"></param>
        /// <param name="multiplier"></param>
        public void TrackWinMultiplier(string source, double multiplier)
        {
            // Sums multipliers rather than counting them; calls with 2 and then 3 for one source
            // store 5, and the number of calls is not kept in this dictionary.
            if (!SumWinMultipliers.ContainsKey(source))
            {
                SumWinMultipliers.Add(source, 0);
            }

            SumWinMultipliers[source] += multiplier;
        }
        
        public void TrackWheelSpinInflow(string source, double amount)
        {
            // Creates the source with 0 on first use and then adds amount; WheelSpinCount is left
            // unchanged by this call.
            if (!WheelSpinInflow.ContainsKey(source))
            {
                WheelSpinInflow.Add(source, 0);
            }

            WheelSpinInflow[source] += amount;
        }

        /// <summary>
        /// Track the amount of vip points inflow from a specific source.
        /// </summary>
        public void TrackVIPPointInflow(string source, double amount)
        {
            // Uses the same create-then-add steps as the other per-source totals, keyed by source
            // in VIPPointInflow.
            if (!VIPPointInflow.ContainsKey(source))
            {
                VIPPointInflow.Add(source, 0);
            }

            VIPPointInflow[source] += amount;
        }
    }
}
