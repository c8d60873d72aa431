/*
 * Builds a single-line slot machine from its config by walking every reel combination once and
 * sorting each combination index into win buckets (by payout, wild multiplier and number of
 * shifted reels), loss buckets, or a pool of utter losses, then checking that the configured
 * chances have combinations to draw from. Spin later rolls against the cumulative PayoutBucket
 * percents, draws a stored index from the chosen bucket and decodes it back into reel positions, a
 * payline, visible symbols, anticipation and hype data before crediting the user. Combination
 * indices are mixed-radix numbers over the reel lengths, decoded by IndexToReelPosition, so stored
 * indices only mean something for the layout they were built from. Random draws come from the spin
 * options' PRNG when one is given, otherwise from the machine's own Random. The same bucket tables
 * also feed a summary table and a weighted Results.dat export.
 */
#region Using Statements

using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;

#endregion

namespace Engine
{
    public class SingleLineSlotMachine : ISlotMachine
    {
        #region Private Properties

        /// <summary>
        /// Per-instance features; the constructor may add a BreakingChains feature, AddFeature
        /// appends more, and each one's PostSpinUpdate runs only at the end of a winning spin.
        /// </summary>
        protected List<ISlotFeature> Features { get; set; }

        /// <summary>
        /// Fallback generator used whenever SpinOptions carries no PRNG; it is created at the end
        /// of the constructor, and Clone seeds the copy's generator from this one.
        /// </summary>
        private System.Random Rand { get; set; }
        private SingleLineSlotConfig LocalConfig;

        /// <summary>
        /// Outcome table in config order, line payouts first and then losses, each holding the
        /// running total of chances up to and including itself, so Spin can walk it with one roll.
        /// </summary>
        public List<PayoutBucket> Buckets { get; set; }
        /// <summary>
        /// Combination indices that matched no payout and no loss config; Spin draws from here when
        /// the roll passes every bucket or an RTP-down retry forces a plain loss.
        /// </summary>
        private List<int> CompleteLosses { get; set; }
        /// <summary>
        /// Per loss config, the combination indices that matched it, split by wild multiplier and
        /// then by shift chance; Spin reads these when a loss bucket is rolled.
        /// </summary>
        private Dictionary<SingleLineLossConfig, LossBucket> LossBuckets { get; set; }
        /// <summary>
        /// Per payout config, the winning combination indices for which that payout was chosen as
        /// the best, split into standard and wild-multiplier buckets and then by shift chance.
        /// </summary>
        private Dictionary<SingleLinePayoutConfig, WinBucket> WinBuckets { get; set; }
        
        /// <summary>
        /// Combination index to wild multiplier to the substituted paylines that produce it; filled
        /// only for winning combinations holding a mystery symbol, and read by Spin to pick the
        /// reveal and by the results export.
        /// </summary>
        public Dictionary<int, Dictionary<int, List<PaylineSymbols>>> MysteryPossibilities = new Dictionary<int,Dictionary<int,List<PaylineSymbols>>>();

        /// <summary>
        /// Progressive jackpot engine, set only when the game config has a progressive config for
        /// this machine's name; Spin throws if jackpots are enabled while this is null.
        /// </summary>
        public ProgressiveJackpotMachine jackpotMachine { get; private set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Parameterless constructor used only by Clone, which fills the fields directly instead of
        /// repeating the full combination scan.
        /// </summary>
        private SingleLineSlotMachine() { }

        /// <summary>
        /// Does all the heavy work up front: builds the cumulative outcome table, classifies every
        /// reel combination into a bucket, validates that each configured chance has matching
        /// combinations, then creates the Random and the optional jackpot machine. Any mismatch
        /// between config and reels throws here rather than during a spin.
        /// </summary>
        public SingleLineSlotMachine(SingleLineSlotConfig config, List<ISlotFeatureParams> featureParams = null)
        {
            LocalConfig = config;

            Features = new List<ISlotFeature>();
            if (featureParams != null)
            {
				// Only the first BreakingChains params entry is read, and only when it is enabled
				// and yields a starting layout is the feature added; other entries in the list are
				// not read here.
				BreakingChainsSlotFeatureParams bcParams = featureParams.FirstOrDefault(p => p is BreakingChainsSlotFeatureParams) as BreakingChainsSlotFeatureParams;
	            if(bcParams != null && bcParams.IsEnabled)
				{
					ChainLayout startingLayout = BreakingChainsSlotFeature.GetStartingLayout(config, bcParams);

					if(startingLayout != null)
					{
						// The feature receives a DeepCopy of the starting layout rather than the
						// object GetStartingLayout returned.
						Features.Add(new BreakingChainsSlotFeature(startingLayout.DeepCopy()));
					}
				}
            }

            // Percent on each bucket is a running sum, so with payouts of 0.10 and 0.05 and one
            // loss of 0.20 the buckets end at 0.10, 0.15 and 0.35, and any roll above 0.35 falls
            // through to an utter loss.
            Buckets = new List<PayoutBucket>();
            double currentPercent = 0.0;
            foreach (SingleLinePayoutConfig payout in LocalConfig.LinePayouts)
            {
                currentPercent += payout.OverallHit;
                Buckets.Add(new PayoutBucket()
                {
                    Payout  = payout,
                    Percent = currentPercent,
                });
            }
            if (LocalConfig.LossConfigs != null)
            {
                foreach (SingleLineLossConfig loss in LocalConfig.LossConfigs)
                {
                    currentPercent += loss.LossChance;
                    Buckets.Add(new PayoutBucket()
                    {
                        Loss = loss,
                        Percent = currentPercent,
                        IsLoss = true,
                    });
                }
            }

            // A total of exactly 1.0 is allowed; anything below 1.0 leaves a gap that Spin fills
            // from CompleteLosses, which the check near the end of the constructor requires to be
            // non-empty.
            if (currentPercent > 1.0)
            {
                throw new Exception("Payouts and losses exceed 100%");
            }
            
            LossBuckets = new Dictionary<SingleLineLossConfig, LossBucket>();            
            CompleteLosses = new List<int>();
            WinBuckets = new Dictionary<SingleLinePayoutConfig, WinBucket>();

            SLNearHitHint hint;
            List<int> shifts = null;
            SingleLineLossConfig lossConfig = null;

            // One buffer of ReelCount zeros reused for every combination; IndexToReelPosition
            // overwrites every entry on each pass.
            List<int> reels = new List<int>(new int[this.ReelCount]);
            // True when any payout rewards the same resource the machine takes as its bet; in that
            // case combinations showing both a Bonus and a Cherries symbol are left out of every
            // bucket below.
            bool ignoreNoSpinsBoughtCombos = LocalConfig.Payouts.FirstOrDefault(p => p.RewardType == this.Config.BetResource) != null;

            //Find the total combination count of the machine
            int combinationCount = 1;
            // The number of combinations is the product of the reel lengths, e.g. reels of 20, 22
            // and 25 stops give 11000 indices, each decoded once in the loop below.
            foreach (WeightedReelLayout layout in this.Config.Layout) 
                combinationCount *= layout.Count;

            //Keep a total so we can alert the user when we generated the proper number of combos
            int total = 0;
            // Each index is classified exactly once, into a win bucket, one or more loss buckets,
            // or CompleteLosses, unless one of the continue statements skips it.
            for (int combinationIndex = 0; combinationIndex < combinationCount; combinationIndex++)
            {
                // Turns the index into one stop per reel, the stop that sits on the payline row
                // before any shifting.
                IndexToReelPosition(combinationIndex, reels);

                //Find out what payline we have
                PaylineSymbols payline = ReelPositionToSinglePayline(reels, out shifts);

                //Find out what payout this results in
                List<SingleLinePayoutConfig> payouts = FindPayouts(payline, reels);
                // Counts reels whose payline symbol came from a neighbour rather than the stop
                // itself, e.g. shifts of -1, 0 and 1 give 2; this count selects the ShiftChance
                // bucket below.
                int shiftCount = GetNumberOfShifts(shifts);
                bool containsAWild = payline.ContainsAWild();
                // Cast to int so the multiplier can key WinWithWild and WithWild; fractional
                // multiplier totals are truncated.
                int wildMultiplier = (int)payline.GetMultiplierTotal(this.Config);

                // Skipped combinations land in no bucket and not in CompleteLosses, so Spin can
                // never deal them.
                if (ignoreNoSpinsBoughtCombos == true && PaylineContainsBonusAndCherrySymbol(payline) == true)
                {
                    continue;
                }

                // FindPayouts can return the same config more than once when mystery substitutions
                // produce several matching lines; the selection below simply keeps the best.
                if (payouts.Count > 0)
                {
                    //A win! Find the highest paying out one and throw it in a bucket
                    SingleLinePayoutConfig payoutToUse = payouts[0];
                    double largestPaytableAmount = CalculatePayoutAmount(payoutToUse, payline);
                    foreach (SingleLinePayoutConfig payout in payouts)
                    {
                        //Make sure there's a winning play we can put this in first
                        double testAmount = CalculatePayoutAmount(payout, payline);

                        // Higher Priority always wins; equal priorities fall back to the larger
                        // paytable amount, e.g. a priority 1 payout of 5 beats a priority 0 payout
                        // of 50, while two priority 1 payouts of 10 and 40 keep the 40.
                        if (payout.Priority > payoutToUse.Priority || (payout.Priority == payoutToUse.Priority && testAmount > largestPaytableAmount))
                        {
                            payoutToUse = payout;
                            largestPaytableAmount = testAmount;
                        }
                    }

                    // Win buckets are created lazily, so a payout with no winning combination
                    // never gets an entry, which the validation pass reports as an error.
                    if (!WinBuckets.ContainsKey(payoutToUse))
                    {
                        //Create the bucket if we need to
                        WinBuckets.Add(payoutToUse, new WinBucket());
                    }

                    WinBucket winBucket = WinBuckets[payoutToUse];
                    ShiftBucket<int> winBucketToUse = null;

                    // The wild check uses the payline as shown; for mystery symbols the multiplier
                    // is recomputed per substituted payline inside the branch below.
                    if (containsAWild)
                    {
                        if (ContainsMysterySymbol(payline) == true)
                        {
                            //If our stack goes past the top and fully cascades down to the player
                            //There are more mystery win combos, add them here

                            //Get a list of the possible payline options with their Mystery Symbols replaced
                            List<PaylineSymbols> actualWinPaylines = GetMysterySymbolCombinations(payline);

                            // Each mystery combination gets one entry whose inner map groups its
                            // substituted paylines by their own wild multiplier.
                            MysteryPossibilities.Add(combinationIndex, new Dictionary<int,List<PaylineSymbols>>());
                            foreach (PaylineSymbols actualWinPayline in actualWinPaylines)
                            {
                                //Get the multiplier of the declared wins
                                wildMultiplier = (int)actualWinPayline.GetMultiplierTotal(this.Config);

                                //Add a bucket for this type of win (e.g. a 2x wild, a 4x wild, a 118x wild);
                                if (winBucket.WinWithWild.ContainsKey(wildMultiplier) == false)
                                {
                                    winBucket.WinWithWild.Add(wildMultiplier, new ShiftBucket<int>());
                                }
                                // A single mystery combination can appear under several
                                // multipliers, one per distinct multiplier among its substituted
                                // paylines, e.g. substitutes worth x2 and x4 place the same index
                                // in both buckets.
                                winBucketToUse = winBucket.WinWithWild[wildMultiplier];

                                //Find our shift bucket to present proper reel shifting anticipation dot positions when dots hit
                                if (winBucketToUse.ContainsKey(ShiftChance.DontCare) == false)
                                {
                                    winBucketToUse.Add(ShiftChance.DontCare, new List<int>());
                                }

                                List<int> stops = winBucketToUse[ShiftChance.DontCare];
                                // The Contains check keeps an index from being listed twice under
                                // one multiplier when several substituted paylines share that
                                // multiplier.
                                if (stops.Contains(combinationIndex) == false)
                                {
                                    //Add the same base mystery wild stop repeatedly to account for all our wild x shift results
                                    winBucketToUse[ShiftChance.DontCare].Add(combinationIndex);
                                }

                                if (MysteryPossibilities[combinationIndex].ContainsKey(wildMultiplier) == false)
                                {
                                    MysteryPossibilities[combinationIndex].Add(wildMultiplier, new List<PaylineSymbols>());
                                }

                                MysteryPossibilities[combinationIndex][wildMultiplier].Add(actualWinPayline);
                            }
                            // Mystery combinations stop here, so they exist only in DontCare lists
                            // and are not counted in total; Spin reaches them through
                            // MysteryPossibilities.
                            continue;
                        }
                        else
                        {
                            //Find the stop index for the win amount and multiplier if a wild is involved
                            if (winBucket.WinWithWild.ContainsKey(wildMultiplier) == false)
                            {
                                //Add a bucket for this type of win (e.g. a 2x wild, a 4x wild, a 118x wild);
                                winBucket.WinWithWild.Add(wildMultiplier, new ShiftBucket<int>());
                            }
                            winBucketToUse = winBucket.WinWithWild[wildMultiplier];
                        }
                    }
                    else
                    {
                        //No wild, so just use this one
                        winBucketToUse = winBucket.StandardWin;
                    }

                    //Find our shift bucket to present proper reel shifting anticipation dot positions when dots hit
                    ShiftChance shiftChance = (ShiftChance)shiftCount;
                    // The shift count doubles as the ShiftChance value; when the payout gives that
                    // count no weight, e.g. two shifted reels with ShiftBuckets[2] of 0, the index
                    // goes to DontCare instead.
                    if (payoutToUse.ShiftBuckets[shiftCount] <= 0)
                    {
                        //If we have no chance of this shift, just put it in the dont care bucket
                        shiftChance = ShiftChance.DontCare;
                    }

                    if (winBucketToUse.ContainsKey(shiftChance) == false)
                    {
                        winBucketToUse.Add(shiftChance, new List<int>());
                    }

                    //After everything, add this combination to the appropriate winning bucket
                    winBucketToUse[shiftChance].Add(combinationIndex);
                    total++;
                }
                else
                {
                    //See if it's a near hit or not
                    if ((LocalConfig.LossConfigs == null) || (LocalConfig.LossConfigs.Count == 0))
                    {
                        //No special loss conditions, put it in the utter loss bucket
                        CompleteLosses.Add(combinationIndex);
                        total++;
                    }
                    else
                    {
                        // Each loss config is tried in order; the first one matched wins unless
                        // duplicates are allowed, in which case one combination can sit in several
                        // loss buckets.
                        int maxlosses = LocalConfig.LossConfigs.Count;
                        bool hit = false;
                        bool isNearMiss = false;
                        for (int lossIndex = 0; lossIndex < maxlosses; lossIndex++)
                        {
                            isNearMiss = false;
                            hint = null;

                            lossConfig = LocalConfig.LossConfigs[lossIndex];
                            if (lossConfig.OptionalPatternType == SingleLineLossConfig.PatternType.NearHit)
                            {
                                //What if we had 1 more reel - would we have won?!
                                if (IsNearMiss(combinationIndex, lossConfig, out hint) == true)
                                {
                                    isNearMiss = true;
                                    // For a near miss the wild data comes from the hinted payline,
                                    // with one reel moved, rather than from the payline actually
                                    // shown.
                                    containsAWild = hint.PaylineHitting.ContainsAWild();
                                    wildMultiplier = (int)hint.PaylineHitting.GetMultiplierTotal(this.Config);
                                }
                            }
                            else if (lossConfig.OptionalPatternType == SingleLineLossConfig.PatternType.Default)
                            {
                                //See if this loss matches the REEL
                                if (lossConfig.MatchesLine(payline) == true)
                                {
                                    isNearMiss = true;
                                }
                            }
                            else
                            {
                                throw new Exception("Unknown Loss behavior defined for enum " + lossConfig.OptionalPatternType);
                            }

                            if (isNearMiss == true)
                            {
                                if (!LossBuckets.ContainsKey(lossConfig))
                                {
                                    //Create the bucket if we need to
                                    LossBuckets[lossConfig] = new LossBucket();
                                }

                                LossBucket lossBucket = LossBuckets[lossConfig];

                                ShiftBucket<LossInfo> shiftBucketToUse = lossBucket.NoWild;

                                // Wild sub-buckets are used only when the loss config defines wild
                                // chances; otherwise even a wild-bearing near miss goes into
                                // NoWild, which is the bucket Spin draws from when no wild is
                                // rolled.
                                if (containsAWild && lossConfig.DefinesWildChances == true)
                                {
                                    //If it contains a wild figure out what the multiplier is for that wild
                                    if (lossBucket.WithWild.ContainsKey(wildMultiplier) == false)
                                    {
                                        lossBucket.WithWild[wildMultiplier] = new ShiftBucket<LossInfo>();
                                    }
                                    shiftBucketToUse = lossBucket.WithWild[wildMultiplier];
                                }

                                ShiftChance shiftChance = (ShiftChance)shiftCount;
                                // Same fallback as for wins: a shift count with no weight in the
                                // loss config's ShiftBuckets is stored under DontCare.
                                if (lossConfig.ShiftBuckets[shiftCount] <= 0)
                                {
                                    shiftChance = ShiftChance.DontCare;
                                }

                                if (shiftBucketToUse.ContainsKey(shiftChance) == false)
                                {
                                    shiftBucketToUse.Add(shiftChance, new List<LossInfo>());
                                }

                                //Add our results to the shift bucket
                                shiftBucketToUse[shiftChance].Add(new LossInfo()
                                {
                                    Index = combinationIndex,
                                    NearHitHint = hint
                                });

                                hit = true;
                                total++;

                                // Stopping at the first match also skips the utter-loss check
                                // below, which is correct because hit is already true.
                                if (LocalConfig.AllowDuplicateResultsForLosses == false)
                                {
                                    //Don't allow two losses to appear in on payline
                                    //Skip and go onto the next combination
                                    break;
                                }
                            }

                            // The utter-loss decision happens on the final loss config only, e.g.
                            // with three loss configs and no match the index is added when
                            // lossIndex reaches 2.
                            if ((lossIndex == (maxlosses - 1)) && (hit == false))
                            {
                                //We went through all of our loss defintions and found no losses
                                //Add it to the utter loss bucket
                                CompleteLosses.Add(combinationIndex);
                                total++;
                            }
                        }
                    }
                }
            }


            //Do a pass to check all the wins
            SingleLinePayoutConfig payoutConfig = null;
            // Validation pass over line payouts: each positive chance must have at least one
            // stored combination, and StandardHit plus the wild chances must total 1.
            for (int i = 0; i < LocalConfig.LinePayouts.Count; ++i)
            {
                payoutConfig = LocalConfig.LinePayouts[i];
                
                //Check the standard hit
                {
                    // Counts only combinations stored under shift keys whose weight in
                    // ShiftBuckets is positive, because those are the shifts Spin can roll for a
                    // standard hit.
                    if (payoutConfig.StandardHit > 0)
                    {
                        if (!WinBuckets.ContainsKey(payoutConfig))
                        {
                            throw new Exception("Reel has no combinations that match standard hit payout " + payoutConfig.Payout);
                        }

                        WinBucket bucket = WinBuckets[payoutConfig];
                        int count = 0;

                        //Count the up/down/none instances
                        //Sum to make sure they add up
                        for (int j = 0; j < payoutConfig.ShiftBuckets.Length; ++j)
                        {
                            // Indexes ShiftBuckets by position j and casts j to ShiftChance, so
                            // the array order must match the enum order.
                            if (payoutConfig.ShiftBuckets[j] > 0)
                            {
                                ShiftBucket<int> shiftBucket = bucket.StandardWin;
                                ShiftChance shiftChance = (ShiftChance)j;
                                if (shiftBucket.ContainsKey(shiftChance))
                                {
                                    count += shiftBucket[shiftChance].Count;
                                }
                            }
                        }

                        // A payout can have a win bucket yet still fail here when all its standard
                        // combinations sit under shifts the payout gives no weight.
                        if (count <= 0)
                        {
                            throw new Exception(string.Format(
                                "Reel has no combinations that match a standard hit for {0} but percent was set to {1}",
                                payoutConfig.Payout, payoutConfig.StandardHit.ToString("P6")
                                ));
                        }
                    }
                }

                // Holds the total of positive wild chances for this payout, later added to
                // StandardHit for the 100% check.
                double sum = 0;

                //Check wild hits
                {
                    int count = 0;
                    // count accumulates across all wild multipliers, so the later zero check fails
                    // only when no wild bucket of this payout holds any combination.
                    foreach (WildPayout wild in payoutConfig.WildChances)
                    {
                        if (wild.Chance > 0)
                        {
                            sum += wild.Chance;
                            if (!WinBuckets.ContainsKey(payoutConfig))
                            {
                                throw new Exception("Reel has no combinations that match wild hit payouts for " + payoutConfig.Payout);
                            }

                            WinBucket bucket = WinBuckets[payoutConfig];
                            int multiplier = (int)wild.Multiplier;
                            if (!bucket.WinWithWild.ContainsKey(multiplier))
                            {
                                throw new Exception("Machine reels have no combinations to get a wild x" + wild.Multiplier 
                                    + " but a probabilty is defined for payout: " + payoutConfig.Payout);
                            }

                            ShiftBucket<int> shiftBucket = bucket.WinWithWild[multiplier];
                            foreach (KeyValuePair<ShiftChance, List<int>> kvp in shiftBucket)
                            {
                                count += shiftBucket[kvp.Key].Count;
                            }

                            // A positive MysteryChance requires at least one stop under DontCare
                            // to be a mystery combination, because Spin searches the drawn shift
                            // list for one.
                            if (wild.MysteryChance > 0)
                            {
                                //Make sure one of our stops was a mystery symbol match!!
                                List<int> stops = shiftBucket[ShiftChance.DontCare];

                                if (!stops.Exists(stopIndex => MysteryPossibilities.ContainsKey(stopIndex)))
                                {
                                    throw new Exception("Mystery chance defined for wild x" + multiplier + " payout " 
                                        + payoutConfig.Payout + " but no stops were possible");
                                }
                            }
                        }
                    }

                    //See if we have combinations to satisfy our wild pct chance
                    if (sum > 0 && count == 0)
                    {
                        // Thrown when wild chances were configured but no wild combination was
                        // stored under any of them.
                        throw new Exception(string.Format(
                            "Reel has no combinations that match a wild hit for payout {0} but total percent was {1}",
                            payoutConfig.Payout, sum.ToString("P6")
                            ));
                    }
                }

                //Make sure the wild chances add up
                double roundedSum = Math.Round(payoutConfig.StandardHit + sum, 10);

                // Compares after rounding to 10 places, e.g. StandardHit 0.7 with wilds of 0.2 and
                // 0.1 passes, while 0.7 and 0.2 alone gives 0.9 and throws.
                if (Math.Abs(1 - roundedSum) > 1e-10)
                {
                    throw new Exception(string.Format(
                        "Reel standard plus wild percent chance is {0} for payout {1} does not add up to 100%",
                        roundedSum, payoutConfig.Payout
                        ));
                }
            }
            //Do a pass to make sure the losses had combos that match the percentage

            if (LocalConfig.LossConfigs != null)
            {
                // Loss validation: every loss with a positive chance must have a bucket and stops
                // for each share it can roll.
                for (int i = 0; i < LocalConfig.LossConfigs.Count; ++i)
                {
                    lossConfig = LocalConfig.LossConfigs[i];
                    
                    if (lossConfig.LossChance > 0)
                    {
                        if (!LossBuckets.ContainsKey(lossConfig))
                        {
                            throw new Exception(string.Format("Reel has no combinations that match a LOSS for {0} {1} with chance {2}%",
                                lossConfig.Payout, lossConfig.OptionalPatternType, lossConfig.LossChance * 100.0
                                ));
                        }

                        LossBucket bucket = LossBuckets[lossConfig];
                        // A positive NoWild share means Spin can draw from the NoWild bucket, so
                        // it must hold stops.
                        if(lossConfig.NoWild > 0)
                        {
                            int stopCount = bucket.NoWild.SumOfStops();
                            if (stopCount <= 0)
                            {
                                throw new Exception(string.Format("Reel has no combinations that match a no wild LOSS for {0}", lossConfig.Payout));
                            }
                        }
                        else if(!lossConfig.DefinesWildChances)
                        {
                            // Without wild chances Spin always uses NoWild for this loss, so it
                            // must hold stops even when the NoWild share is zero.
                            int stopCount = bucket.NoWild.SumOfStops();
                            if (stopCount <= 0)
                            {
                                throw new Exception(string.Format("Reel has no combinations that match a LOSS for {0} {1}", lossConfig.Payout, lossConfig.OptionalPatternType));
                            }
                        }

                        foreach (WildPayout wild in lossConfig.WildChances)
                        {
                            if (wild.Chance > 0)
                            {
                                // Each rolled wild multiplier is looked up directly in WithWild
                                // during Spin, so a missing or empty sub-bucket would fail there;
                                // this catches it at construction.
                                if (!bucket.WithWild.ContainsKey((int)wild.Multiplier) || bucket.WithWild[(int)wild.Multiplier].SumOfStops() == 0)
                                {
                                    throw new Exception(string.Format(
                                        "Reel has no combinations that match a LOSS with a wild x{1} for {0}", 
                                        lossConfig.Payout, (int)wild.Multiplier
                                        ));
                                }
                            }
                        }
                    }
                }
            }

            //If we dont have any combinations to make a utter loss.. make sure we fill up to a full 100% chance with our payouts
            if(CompleteLosses.Count == 0 && Buckets[Buckets.Count - 1].Percent < 1.0)
            {
                // Spin picks from CompleteLosses whenever the roll lands above the last bucket's
                // Percent, so an empty list with a gap below 100% would index an empty list
                // mid-spin.
                throw new Exception("Buckets do not cover 100% of results but all payouts and losses consumed all results leaving no room for random utter loss.");
            }

            //create the random member variable
            Rand = new Random();
             
            //Create the associated jackpot machine, if necessary
            if (GameConfig.Instance.HasProgressiveConfigForMachine(LocalConfig.Name))
            {
                // Looked up by machine name; when no progressive config exists, jackpotMachine
                // stays null.
                ProgressiveJackpotConfig jackpotConfig = GameConfig.Instance.GetProgressiveConfigForMachine(LocalConfig.Name);
                jackpotMachine = new ProgressiveJackpotMachine(jackpotConfig);
            }
        }

        #endregion

        #region ISlotMachine Implementation

        /// <summary>
        /// Exposes the single-line config through the general SlotConfig type; it is the same
        /// object as LocalConfig.
        /// </summary>
        public SlotConfig Config
        {
            get
            {
                return LocalConfig;
            }
        }

        public string GetBetResourceName()
        {
            return LocalConfig.BetResource;
        }
        
        public bool ShouldAutoSpinInTransition()
        {
            return LocalConfig.TransitionAutoSpin;
        }

        public int ReelCount
        {
            get
            {
                return LocalConfig.ReelCount;
            }
        }

        public string GetMachineIdentifier()
        {
            return LocalConfig.MachineCategory;
        }

        /// <summary>
        /// Returns the first feature whose runtime type is T or derives from it, or the default
        /// value when none matches or the list is null.
        /// </summary>
        public T GetFeature<T>() where T : ISlotFeature
        {
            if (Features == null)
            {
                return default(T);
            }

            Type type = typeof(T);
            return (T)Features.FirstOrDefault(f => type.IsAssignableFrom(f.GetType()));
        }

        /// <summary>
        /// Null features are ignored rather than added.
        /// </summary>
        public void AddFeature(ISlotFeature feature)
        {
            if (feature != null)
            {
                Features.Add(feature);
            }
        }

        /// <summary>
        /// The copy shares the bucket tables and the config with this machine but gets an empty
        /// feature list and its own Random seeded from this machine's generator, so repeated clones
        /// draw different sequences; MysteryPossibilities and jackpotMachine are not set on the
        /// copy.
        /// </summary>
        public SingleLineSlotMachine Clone()
        {
            return new SingleLineSlotMachine
            {
                Features = new List<ISlotFeature>(),
                LocalConfig = this.LocalConfig,
                Buckets = this.Buckets,
                CompleteLosses = this.CompleteLosses,
                LossBuckets = this.LossBuckets,
                WinBuckets = this.WinBuckets,
                Rand = new System.Random(this.Rand.Next()),
            };
        }

        /// <summary>
        /// True when any symbol on the payline has the name of a configured mystery symbol; false
        /// at once when no mystery configs exist.
        /// </summary>
        private bool ContainsMysterySymbol(PaylineSymbols paylineSymbols)
        {
            if ((LocalConfig.MysterySymbolConfigs == null) || (LocalConfig.MysterySymbolConfigs.Count == 0))
            {
                return false;
            }

            //See if this payline even has a symbol a mystery symbol config has
            if (paylineSymbols.FirstOrDefault(s => LocalConfig.MysterySymbolConfigs.FirstOrDefault(c => c.SymbolName == s.Symbol.Name) != null) == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Expands a payline into every payline it can become by replacing each mystery symbol with
        /// each of its substitutes, keeping plain symbols as they are; returns null when no mystery
        /// symbol is present.
        /// </summary>
        private List<PaylineSymbols> GetMysterySymbolCombinations(PaylineSymbols paylineSymbols)
        {
            if (ContainsMysterySymbol(paylineSymbols) == false)
            {
                return null;
            }

            //Make a list of mulitiplier options for each mystery symbol
            List<Stack<string>> allCombinations = new List<Stack<string>>();
            // One stack per reel holds that reel's options: the substitutes of a mystery symbol,
            // or just the symbol's own name.
            for (int i = 0; i < paylineSymbols.Count; i++)
            {
                Stack<string> substitutes = new Stack<string>();
                string symbolName = paylineSymbols[i].Symbol.Name;
                MysterySymbolConfig config = LocalConfig.MysterySymbolConfigs.FirstOrDefault(c => c.SymbolName == symbolName);

                if (config != null)
                {
                    foreach (string substitute in config.Substitutes)
                    {
                        substitutes.Push(substitute);
                    }
                }
                else
                {
                    //This is not a mystery symbol - stick just its symbol name in here
                    substitutes.Push(symbolName);
                }

                //All possible combinations for this symbol are in the queue
                allCombinations.Add(substitutes);
            }

            //Build the payline with symbol replacements
            List<List<string>> paylineCombinations = new List<List<string>>();
            // The number of results is the product of the option counts, e.g. a mystery symbol
            // with 3 substitutes on two reels and a plain symbol on the third gives 3 × 3 × 1 = 9
            // paylines.
            BuildPayline(new Stack<string>(), 0, allCombinations, paylineCombinations);

            //Combine this with the payline shifting
            List<PaylineSymbols> results = new List<PaylineSymbols>();
            // Each name list becomes a PaylineSymbols with the original payline mask and the
            // original x and y of each reel, with symbols looked up by name in the config's symbol
            // list.
            foreach(List<string> combo in paylineCombinations)
            {
                PaylineSymbols syms = new PaylineSymbols();
                syms.Payline = paylineSymbols.Payline;

                for (int i = 0; i < combo.Count; ++i)
                {
                    string symbolName = combo[i];
                    syms.Add(new SymbolWithPosition()
                    {
                        Symbol = LocalConfig.Symbols.First(s => s.Name == symbolName),
                        x = paylineSymbols[i].x,
                        y = paylineSymbols[i].y
                    });
                }
                results.Add(syms);
            }

            return results;
        }

        /// <summary>
        /// Recursive depth-first walk that builds the cartesian product of the per-reel options,
        /// e.g. options [A, B] and [C] produce [A, C] then [B, C]; current is the partial line and
        /// is restored after each branch.
        /// </summary>
        public static void BuildPayline(Stack<string> current, int index, List<Stack<string>> allCombos, List<List<string>> output)
        {
            // Copying a stack reverses its order, so popping the copy yields the options in the
            // order they were pushed.
            Stack<string> symbols = new Stack<string>(allCombos[index]);
            while (symbols.Count != 0)
            {
                string symbol = symbols.Pop();
                current.Push(symbol);

                // A full line is reached when one symbol per reel has been pushed.
                if (current.Count == allCombos.Count)
                {
                    // Enumerating the stack lists the last reel first, so the copy is reversed
                    // back into reel order.
                    List<string> result = new List<string>(current);
                    result.Reverse();
                    output.Add(result);
                }
                else
                {
                    BuildPayline(current, index + 1, allCombos, output);
                }

                current.Pop();
            }
        }

        /// <summary>
        /// Counts reels whose shift is not zero; direction does not matter, e.g. [-1, 0, 1] gives
        /// 2.
        /// </summary>
        private int GetNumberOfShifts(List<int> shifts)
        {
            int result = 0;
            foreach (int shift in shifts)
            {
                if (shift != 0)
                {
                    result++;
                }
            }
            return result;
        }

        /// <summary>
        /// True only when both a symbol named Bonus and one named Cherries appear on the payline.
        /// </summary>
        private bool PaylineContainsBonusAndCherrySymbol(PaylineSymbols payline)
        {
            bool foundCherry = false;
            bool foundBonus = false;

            foreach (SymbolWithPosition symbol in payline)
            {
                if (symbol.Symbol.Name == "Bonus")
                {
                    foundBonus = true;
                }
                else if (symbol.Symbol.Name == "Cherries")
                {
                    foundCherry = true;
                }
            }
            return foundBonus && foundCherry;
        }

        /// <summary>
        /// Fixed payouts ignore wilds; others scale by the payline's multiplier total, e.g. an
        /// amount of 10 on a line whose multipliers total 4 gives 40.
        /// </summary>
        private double CalculatePayoutAmount(SingleLinePayoutConfig payout, PaylineSymbols payline)
        {
            if (payout.Payout.FixedPayout)
            {
                // fixed payout override to config amount
                return payout.Payout.Amount;
            }

            return payout.Payout.Amount * payline.GetMultiplierTotal(Config);
        }

        /// <summary>
        /// Compares against the bet resource's current count, so a bet equal to the whole balance
        /// is allowed.
        /// </summary>
        public bool CanSpin(double bet, User user)
        {
            // Checks the bet as Spin takes it: scaled by the user's bet multiplier, except on a
            // free-spin machine, whose spin costs one unit.
            return (LocalConfig.MachineCategory == MachineConfig.MACHINE_TYPE_FREE_SPIN ? bet : bet * user.BetMultiplier) <= user.GetResource(LocalConfig.BetResource).Count;
        }

        /// <summary>
        /// Every spin ends in one of three ways: an utter loss, a configured loss with hype and
        /// near-hit hints, or a win; only the win path runs features and multi-scatter jackpots and
        /// reaches the final credit of winnings, while the two loss paths credit only jackpot or
        /// event prizes and may retry.
        /// </summary>
        public Spin Spin(double bet, User user, SpinOptions options)
        {
            // The user's bet multiplier is applied before the bet is deducted and before
            // experience is computed, so both use the scaled bet. A free spin costs one unit of
            // the machine's bet resource instead.
            bet *= user.BetMultiplier;
            user.GetResource(LocalConfig.BetResource).Count -= options.FreeSpin ? 1 : bet;
            
            // The roll is compared against the cumulative bucket bounds below; a roll above the
            // last bound leaves selectedBucket null, which means an utter loss.
            double percent = NextDouble(options);
            PayoutBucket selectedBucket = null;

            //Iterate throught the percent buckets to find our outcome
            for (int bucketNumber = 0; bucketNumber < Buckets.Count; ++bucketNumber)
            {
                // Takes the first bucket whose bound is at least the roll, e.g. with bounds 0.10,
                // 0.15 and 0.35 a roll of 0.12 picks the second payout and 0.30 picks the loss.
                if (percent <= Buckets[bucketNumber].Percent)
                {
                    selectedBucket = Buckets[bucketNumber];
                    break;
                }
            }

            //Build our spin result object to populate further
            Spin spin = new Spin()
            {
                User = user,
                BetAmount = bet,
                Result = new SpinResult()
                {
                    PositionShifts = new List<int>(),
                    AnticipationResults = new AnticipationResults()
                    {
                        Reels = new List<int>(),
                        SuperSymbols = new List<SuperSymbolAnticipationResult>(),
                        Symbols = new List<Point2>()
                    },
                    Winnings = new List<Winning>(),

                    //The result object will clean itself up when applying xp and figures out how much was won
                }
            };
            // The cost is recorded as the negative scaled bet.
            Resource costResource = new Resource() { Name = Config.BetResource, Count = -bet };
            spin.Result.SpinCost = costResource;

            //Apply minimum xp mutliplier restriction to defend against hackers
            if (options.ExpMultiplier < 1.0)
            {
                options.ExpMultiplier = 1.0;
            }
            
            //Apply spin Exp
            spin.Result.SpinExp = GameConfig.Instance.ManagedGameConfig.NoExpOnSpin == true ? 0 : user.Level.ExpSpinMultiplier * bet * options.ExpMultiplier;
            // Experience is the level's spin multiplier times the scaled bet times the clamped
            // options multiplier, e.g. 0.5 × 200 × 1 = 100, unless the managed config turns spin
            // experience off.
            user.UpdateResource(new Resource {Name = "Exp", Count = spin.Result.SpinExp});

            //Process Jackpot
            WinningProgressiveJackpot winningJackpot = null;
            // The jackpot is rolled before the outcome path is known, so it can land on wins and
            // losses alike.
            if (options.ProgressiveJackpotEnabled == true)
            {
                if (this.jackpotMachine == null)
                {
                    throw new Exception("ProgressiveJackpotEnabled in the spin options enabled but jackpotMachine is null");
                }

                //Add the jackpot to the results
                // A spin with a PRNG rolls its jackpot from it too, so a seeded spin repeats.
                winningJackpot = jackpotMachine.CalculateJackpotWin(spin.Result, user, options.PRNG != null ? new Random(options.PRNG.NextInt()) : Rand);
                if (winningJackpot != null)
                {
                    spin.Result.Winnings.Add(winningJackpot);
                }
            }

            //Process game event
            GenericMachineEventWinning winningEvent = GenericMachineEvent.GetResourceWinning(this.Config.Name, bet, Rand);
            if (winningEvent != null)
            {
                spin.Result.Winnings.Add(winningEvent);
            }

            //Find out if we got any special win from being on a particular feature.
            bool awardedSpecialWinning = winningJackpot != null || winningEvent != null;
         
            // Jackpot and event prizes were already rolled above, so they still stand on a forced
            // utter loss.
            if (options.RTPDownRetry > 0)
            {
                //We're doing RTP down! force a utter loss!
                selectedBucket = null;
            }

            //Find the actual combination from the results of the bucket selection
            if(selectedBucket == null)
            {
                //Utter loss - no win or loss rules, just get a completely random loss
                int combinationIndex = CompleteLosses[NextRange(CompleteLosses.Count, options)];
            
                // Decodes the drawn index into one stop per reel, the same way the constructor did
                // when it stored it.
                List<int> results = new List<int>(new int[ReelCount]);
                IndexToReelPosition(combinationIndex, results);

                List<int> shifts = new List<int>();
                PaylineSymbols payline = ReelPositionToSinglePayline(results, out shifts);
                spin.Result.MachineSymbols = ReelPositionToMachineSymbols(results);
                // FinalPositions hold, per reel, the index of the first visible row rather than
                // the payline stop.
                spin.Result.FinalPositions = OffsetToCenter(results);
                spin.Result.AnticipationResults = BuildAnticipationResults(payline);
                spin.Result.PositionShifts = shifts;

                // Needed on both loss paths because they return before the final UpdateResources
                // at the end of Spin.
                if (awardedSpecialWinning == true)
                {
                    //If we awarded a special prize (progressive jackpot, or HCQ), apply those special winnings here
                    user.UpdateResources(spin.AllWinnings());
                }

                // Spin runs again from the start with one fewer RTP-up retry. The lost spin's bet
                // and experience are handed back first, so the retry costs the bet once, and the
                // remaining count is saved on the user.
                if (options.RTPUpRetry > 0)
                {
                    options.RTPUpRetry--;
                    user.SetResource(SpinOptions.RTP_UP_COUNT_KEY, options.RTPUpRetry);
                    return RetrySpin(spin, user, options);
                }
                else
                {
                    return spin;
                }
            }
            else if(selectedBucket.IsLoss == true)
            {
                // Loss buckets were validated in the constructor for every loss with a positive
                // chance, so the lookup below finds an entry.
                SingleLineLossConfig loss = selectedBucket.Loss;

                LossBucket lossBucket = LossBuckets[loss];
                ShiftBucket<LossInfo> loseBucket;

                WildPayout wild = null;
                // Without defined wild chances no wild roll is made and the NoWild bucket is
                // always used.
                if(loss.DefinesWildChances == true)
                {
                    wild = loss.RollForWild(NextDouble(options));
                }

                if(wild == null)
                {
                    loseBucket = lossBucket.NoWild;
                }
                else
                {
                    // The constructor checked that every wild with a positive chance has a
                    // non-empty sub-bucket, so this lookup succeeds for such wilds.
                    loseBucket = lossBucket.WithWild[(int)wild.Multiplier];
                }

                // The shift is rolled from the loss config's weights; the fallback below covers
                // rolled shifts that hold no stops.
                ShiftChance shift = loss.GetShift(NextDouble(options));
                // Falls back to any shift that has stops, starting from a random key, so a sparse
                // bucket still yields a result.
                if(loseBucket.ContainsKey(shift) == false || loseBucket[shift].Count == 0)
                {
                    shift = loseBucket.GetRandomExistingShift(NextInt(options));
                    if(!loseBucket.ContainsKey(shift))
                    {
                        throw new Exception("Couldnt find a shift bucket at all for LOSS");
                    }
                }

                List<LossInfo> results = loseBucket[shift];
                // Every stop in the chosen shift list is equally likely.
                LossInfo result = results[NextRange(results.Count, options)];
                
                int index = result.Index;
                List<int> previousPositions = new List<int>(new int[ReelCount]);
                IndexToReelPosition(index, previousPositions);

                List<int> shifts = new List<int>();
                PaylineSymbols payline = ReelPositionToSinglePayline(previousPositions, out shifts);

                spin.Result.MachineSymbols = ReelPositionToMachineSymbols(previousPositions);
                spin.Result.FinalPositions = OffsetToCenter(previousPositions);
                spin.Result.AnticipationResults = BuildAnticipationResults(payline);
                spin.Result.PositionShifts = shifts;
                // The loss config's own hype chances and payout go into the hint, so the client
                // can tease the payout that was missed.
                spin.Result.HypeHint = new HypeHint()
                {
                    ChanceMap = loss.HypeChance,
                    Payout = loss.Payout,
                };

                // Only near-hit losses carry a hint; it passes on which reel moved and the
                // direction flag recorded by IsNearMiss.
                if (result.NearHitHint != null)
                {
                    spin.Result.HypeHint.NearHit = new NearHitHint()
                    {
                        Payout = loss.Payout,
                        Downward = result.NearHitHint.Downward,
                        ReelIndex = result.NearHitHint.ReelIndex,
                    };
                }
                // The hype roll uses the payline as shown, not the near-miss line.
                spin.Result.HypeResults = RollHype(spin.Result.HypeHint, payline, options);

                if (awardedSpecialWinning == true)
                {
                    //If we awarded a special prize (progressive jackpot, or HCQ), apply those special winnings here
                    user.UpdateResources(spin.AllWinnings());
                }

                if (options.RTPUpRetry > 0)
                {
                    options.RTPUpRetry--;
                    user.SetResource(SpinOptions.RTP_UP_COUNT_KEY, options.RTPUpRetry);
                    return RetrySpin(spin, user, options);
                }
                else
                {
                    return spin;
                }
            }

            //Is a win, find our shift chance from our bucket result
            SingleLinePayoutConfig payoutConfig = selectedBucket.Payout;
            // A fresh roll decides between the standard hit and the wild chances of the chosen
            // payout.
            percent = NextDouble(options);

            List<int> finalReelPositions = null;

            //Determine if this combo has a wild
            double wildMultiplier = 1.0;
			bool mysteryWild = false;
            // Starts on the standard bucket and switches to a wild bucket only when the roll
            // passes StandardHit.
            ShiftBucket<int> winBucket = WinBuckets[payoutConfig].StandardWin;
            // Wild chances are stacked on top of StandardHit, e.g. with StandardHit 0.7 and wilds
            // x2 at 0.2 and x4 at 0.1, a roll of 0.85 gives x2 and 0.95 gives x4, while 0.7 or
            // less keeps the standard hit.
            if (percent > payoutConfig.StandardHit)
            {
                WildPayout winningWild = null;
                double currentSum = payoutConfig.StandardHit;
                List<WildPayout> wilds = payoutConfig.WildChances;

                for (int i = 0; i < wilds.Count; i++)
                {
                    //Figure out which wild the user is getting
                    if (percent < wilds[i].Chance + currentSum)
                    {
                        winningWild = wilds[i];
                        break;
                    }
                    currentSum += wilds[i].Chance;
                }
                // Reached only when the chances total less than the roll, which the constructor's
                // 100% check guards against.
                if (winningWild == null)
                {
                    throw new Exception("Rolled for a wild on " + payoutConfig.Payout + " but odds didnt add up");
                }

                WildMultiplierBucket<int> wildBuckets = WinBuckets[payoutConfig].WinWithWild;
                if (!wildBuckets.ContainsKey((int)winningWild.Multiplier))
                {
                    throw new Exception("Rolled for a wild with multiplier x" + winningWild.Multiplier 
                        + " but didnt get any for " + payoutConfig.Payout);
                }

                // The multiplier here starts the win's multiplier; a replay below can scale it
                // further.
                wildMultiplier = winningWild.Multiplier;
                winBucket = wildBuckets[(int)winningWild.Multiplier];

				//See if this wild is a mystery symbol win
				if(winningWild.MysteryChance > 0)
				{
                    // A mystery win is a second roll inside the wild outcome, e.g. MysteryChance
                    // 0.25 turns a quarter of these wins into mystery reveals when a mystery stop
                    // exists.
                    if (NextDouble(options) < winningWild.MysteryChance)
                    {
                        //Get ready to pick up our multiplier
                        mysteryWild = true;
                    }
                    else
                    {
                        mysteryWild = false;
                    }
				}
            }

            // Same shift roll and fallback as the loss path, applied to the chosen standard or
            // wild bucket.
            ShiftChance shiftChance = payoutConfig.GetShift(NextDouble(options));
            if(winBucket.ContainsKey(shiftChance) == false || winBucket[shiftChance].Count == 0)
            {
                shiftChance = winBucket.GetRandomExistingShift(NextInt(options));
                if(winBucket.ContainsKey(shiftChance) == false)
                {
                    throw new Exception("Couldnt find a shift bucket at all for standard win");
                }
            }

            // Every stop in the list is equally likely unless a mystery win below replaces the
            // choice.
            List<int> winners = winBucket[shiftChance];
            int winnerIndex = NextRange(winners.Count, options);
            int selectedStop = winners[winnerIndex];

			// The scan starts at the random pick and wraps, e.g. with 10 stops and a pick of 7 it
			// tries 7, 8, 9, 0 and so on; if no mystery stop is found, the original pick stays and
			// no reveal is set.
			if(mysteryWild == true)
			{
                //Try to roll for a mystery win! Stupid exhaustive but ok!
                //Loop through the shift bucket options to find one that has a mystery game win
                for (int i = 0; i < winners.Count; ++i)
                {
                    int testStop = (winnerIndex + i) % winners.Count;
                    if (MysteryPossibilities.ContainsKey(winners[testStop]) == true)
                    {
                        //This is a mystery win - return it
                        selectedStop = winners[testStop];

                        // A random substituted payline for the rolled multiplier becomes the
                        // reveal, so the revealed symbols give the wild multiplier that was
                        // rolled.
                        List<PaylineSymbols> mysteryPaylines = MysteryPossibilities[selectedStop][(int)wildMultiplier];
                        PaylineSymbols finalPayline = mysteryPaylines[NextRange(mysteryPaylines.Count, options)];

                        spin.Result.MysteryReveal = new MysteryReveal()
                        {
                            ActualResults = finalPayline.Select(s => s.Symbol).ToList()
                        };

                        break;
                    }
                }
			}

			ReplayPayout replayOutcome = null;
            double replayChanceSum = 0;
			List<ReplayPayout> replayChances = payoutConfig.ReplayChances;
			// Replay outcomes are stacked chances from zero, e.g. counts 2 at 0.1 and 0 at 0.05: a
			// roll of 0.03 picks count 2 and triples the multiplier, 0.12 picks count 0 and sets
			// ReplayCount to -1 with the multiplier unchanged, and 0.5 picks no replay.
			if (replayChances.Count > 0)
			{
				percent = NextDouble(options);

				//Check to see if we're rolling for a replay!
				for (int i = 0; i < replayChances.Count; i++)
				{
					//Figure out which replay the user is getting
					if (percent < replayChances[i].Chance + replayChanceSum)
					{
						replayOutcome = replayChances[i];
						break;
					}
					replayChanceSum += replayChances[i].Chance;
				}

				//See if we roll a replay
				if(replayOutcome != null)
				{
					// Scales the multiplier by one plus the replay count, e.g. a x2 wild with 2
					// replays becomes x6.
					wildMultiplier *= (1 + replayOutcome.ReplayCount);

                    if (replayOutcome.ReplayCount == 0)
                    {
                        //A zero replay count indicates to loop forever
                        spin.Result.ReplayCount = -1;
                    }
                    else
                    {
                        spin.Result.ReplayCount = replayOutcome.ReplayCount;
                    }
				}
			}


			// Decodes the chosen stop, which may have been replaced by a mystery stop, into reel
			// positions.
			finalReelPositions = IndexToReelPosition(selectedStop, new List<int>(new int[ReelCount]));
            List<int> finalShifts = new List<int>();
            PaylineSymbols actualWinningPayline = ReelPositionToSinglePayline(finalReelPositions, out finalShifts);
            spin.Result.MachineSymbols = ReelPositionToMachineSymbols(finalReelPositions);
            spin.Result.FinalPositions = OffsetToCenter(finalReelPositions);

            //Find out if we're a scatter or a line win & assign symbols to each one
            if (payoutConfig.Payout is ScatterPayout)
            {
                //Build the symbol set for this scatter
                ScatterPayout scatterPayout = payoutConfig.Payout as ScatterPayout;
                // A separate MachineSymbols is built because the scatter filter nulls out cells,
                // which would otherwise blank rows in spin.Result.MachineSymbols.
                MachineSymbols machine = ReelPositionToMachineSymbols(finalReelPositions);
                FilterMachineSymbolsForScatter(machine);

                // Scatter matching sees only the middle row and the rows next to it, the same view
                // the constructor used to store this combination.
                List<SymbolWithPosition> matches = scatterPayout.GetScatterMatches(machine, null);
                List<Point2> matchPoints = matches.Select(s => new Point2(s.x, s.y)).ToList();
                spin.Result.Winnings.Add(new WinningScatter()
                {
                    Payout = payoutConfig.Payout,
                    Multiplier = wildMultiplier,
                    Symbols = matches,
                    Matches = matchPoints
                });
            }
            else if (payoutConfig.Payout is UnorderedLinePayout)
            {
                //Unordered line payout doesnt check the shift direction on reels, it just matches the line wherever it is
                PaylineSymbols symbolsToUse = actualWinningPayline;
                // Collects the payline symbols that equal one of the payout's symbols or are wild.
                PaylineSymbols matchedSymbols = new PaylineSymbols();
                int matchCount = 0;
                List<Symbol> matchingSymbols = payoutConfig.Payout.GetMatchingSymbols();

                for (int i = 0; i < actualWinningPayline.Count; i++)
                {
                    for (int j = 0; j < matchingSymbols.Count; j++)
                    {
                        if (actualWinningPayline[i].Symbol.Name == matchingSymbols[j].Name || actualWinningPayline[i].Symbol.IsWild())
                        {
                            matchedSymbols.Add(actualWinningPayline[i]);
                            matchCount++;
                        }
                    }
                }

                // The matched subset is reported only when its size equals the payout's symbol
                // count; otherwise the whole payline is reported.
                if (matchedSymbols.Count == payoutConfig.Payout.Count)
                {
                    symbolsToUse = matchedSymbols;
                }

                spin.Result.Winnings.Add(new WinningLine()
                {
                    Payout = payoutConfig.Payout,
                    Multiplier = wildMultiplier,
                    Symbols = symbolsToUse,
                    Payline = actualWinningPayline.Payline,
                });
            }
            else
            {
                //Standard line win, just use the payline like normal
                spin.Result.Winnings.Add(new WinningLine()
                {
                    Payout = payoutConfig.Payout,
                    Multiplier = wildMultiplier,
                    Symbols = actualWinningPayline,
                    Payline = actualWinningPayline.Payline,
                });
            }

            // Shifts, anticipation and hype are rebuilt from the final stop so the client shows
            // the line that pays.
            spin.Result.PositionShifts = finalShifts;
            spin.Result.AnticipationResults = BuildAnticipationResults(actualWinningPayline);
            spin.Result.HypeHint = new HypeHint()
            {
                ChanceMap = payoutConfig.HypeChance,
                Payout = payoutConfig.Payout,
            };
            spin.Result.HypeResults = RollHype(spin.Result.HypeHint, actualWinningPayline, options);

            // Features see the finished result and the user, after winnings are listed but before
            // they are credited.
            foreach (ISlotFeature slotFeature in Features)
            {
                slotFeature.PostSpinUpdate(spin.Result, user);
            }

            // Only the first multi-scatter config naming this machine is used, and a new jackpot
            // machine is built for it on each spin.
            if (this.Config.MultiScatterJackpotConfigs != null)
            {
                //See if we have a scatter jackpot for this machine
                foreach (MultiScatterJackpotConfig jackpotConfig in this.Config.MultiScatterJackpotConfigs)
                {
                    if (jackpotConfig.MachineName == this.Config.Name)
                    {
                        //Found jackpot config
                        MultiScatterJackpotMachine multiScatterMachine = new MultiScatterJackpotMachine(jackpotConfig);
                        spin.Result.MultiScatterJackpotResult = multiScatterMachine.CalculateIfWinAMultiScatterJackpot(user, spin.Result, Config);

                        if (spin.Result.MultiScatterJackpotResult != null)
                        {
                            WinningJackpot jackpotWinning = multiScatterMachine.CalculateJackpotWin(user, spin.Result);
                            if (jackpotWinning != null)
                            {
                                spin.Result.Winnings.Add(jackpotWinning);
                            }
                        }
                        
                        break;
                    }
                }                
            }

            // Credits every winning gathered on this spin, including any progressive jackpot or
            // event prize added earlier.
            user.UpdateResources(spin.AllWinnings());

            return spin;
        }

        /// <summary>
        /// Turns the spin's hype odds into the tease it plays: a roll picks a hype type by the
        /// hint's chances, and the first hype rule of that type that the line sets off gives the
        /// tease's seconds, sound and reels. Null when no tease plays.
        /// </summary>
        private HypeResults RollHype(HypeHint hint, PaylineSymbols line, SpinOptions options)
        {
            // No hype plays when the config has no hypes or the hint carries no chances.
            if (LocalConfig.Hypes == null || hint.ChanceMap == null || hint.ChanceMap.Count == 0)
            {
                return null;
            }

            // One roll is compared against running sums in AllTypes order, e.g. chances 0.1 and
            // 0.05 for the first two listed types: a roll of 0.12 skips the first and picks the
            // second, and 0.2 picks none.
            double roll = NextDouble(options);
            double sum = 0;
            foreach (HypeType type in HypeTypeHelper.AllTypes().Where(t => hint.ChanceMap.ContainsKey(t)))
            {
                sum += hint.ChanceMap[type];
                // A type is chosen only when the roll falls below the running sum that includes
                // it.
                if (roll >= sum)
                {
                    continue;
                }

                // Among hypes of the chosen type, the first whose IsHyped test passes for this
                // line supplies the tease.
                foreach (SetLineHype hype in LocalConfig.Hypes.OfType<SetLineHype>().Where(h => h.HypeType == type.ToString()))
                {
                    List<bool> reelHypes;
                    if (hype.IsHyped(line, LocalConfig, out reelHypes))
                    {
                        return new HypeResults() { Symbols = hype.Symbols, HypeSeconds = hype.HypeSeconds, HitSound = hype.HitSound, HypeType = hype.HypeType, ReelHypes = reelHypes };
                    }
                }
                // Once a type is chosen no later type is tried, so a chosen type with no triggered
                // hype plays nothing.
                return null;
            }
            return null;
        }

        /// <summary>
        /// Hands back the lost spin's bet and experience, then spins again with the unscaled bet.
        /// </summary>
        private Spin RetrySpin(Spin lostSpin, User user, SpinOptions options)
        {
            // The refund mirrors Spin's deduction, e.g. a bet of 100 at a multiplier of 2 was
            // stored as 200, so 200 is returned, or 1 on a free spin.
            user.GetResource(LocalConfig.BetResource).Count += options.FreeSpin ? 1 : lostSpin.BetAmount;
            // Removes the experience the lost spin granted, so only the retry's experience
            // remains.
            user.UpdateResource(new Resource { Name = "Exp", Count = -lostSpin.Result.SpinExp });
            // Dividing by the multiplier undoes the scaling Spin applies, e.g. 200 / 2 = 100,
            // which Spin scales back to 200.
            return Spin(lostSpin.BetAmount / user.BetMultiplier, user, options);
        }

        /// <summary>
        /// Mixed-radix decode with the last reel as the least significant digit, e.g. reels of 20
        /// stops and index 845 give [2, 2, 5] because 2 × 400 + 2 × 20 + 5 = 845; result must hold
        /// ReelCount entries and is returned after being filled.
        /// </summary>
        public List<int> IndexToReelPosition(int index, List<int> result)
        {
            //Need to work in reverse to get the indexes right
            for (int i = ReelCount - 1; i >= 0; --i)
            {
                int count = LocalConfig.Layout[i].Count;

                // The remainder is this reel's stop; dividing moves on to the next reel to the
                // left.
                result[i] = index % count;
                index /= count;
            }

            return result;
        }

        /// <summary>
        /// A PRNG in the options makes every roll of that spin come from it, so a seeded spin
        /// repeats; otherwise the machine's Random is used.
        /// </summary>
        private double NextDouble(SpinOptions options)
        {
            if (options.PRNG != null)
            {
                return options.PRNG.NextDouble();
            }
            return Rand.NextDouble();
        }

        /// <summary>
        /// Same source choice as NextDouble, for raw integers such as the start key of
        /// GetRandomExistingShift.
        /// </summary>
        private int NextInt(SpinOptions options)
        {
            if (options.PRNG != null)
            {
                return options.PRNG.NextInt();
            }
            return Rand.Next();
        }
        
        /// <summary>
        /// Returns an index below maxValue, used to pick an entry in a list; Random.Next gives 0
        /// for a maxValue of 0.
        /// </summary>
        private int NextRange(int maxValue, SpinOptions options)
        {
            if (options.PRNG != null)
            {
                return (int)options.PRNG.Next(maxValue);
            }
            return Rand.Next(maxValue);
        }

        /// <summary>
        /// Runs every configured anticipation against the payline and merges the results: reels
        /// from each triggered anticipation, symbols from every one, the sounds of the last
        /// triggered one, and the smallest VFX symbol count.
        /// </summary>
        private AnticipationResults BuildAnticipationResults(PaylineSymbols line)
        {
            // Without anticipation config an empty result with empty lists is returned, so callers
            // never see null lists.
            if (Config.Anticipation == null)
            {
                return new AnticipationResults()
                {
                    Reels = new List<int>(),
                    SuperSymbols = new List<SuperSymbolAnticipationResult>(),
                    Symbols = new List<Point2>()
                };
            }

            List<int> reels = new List<int>();
            List<Point2> symbols = new List<Point2>();
            // Start value for the minimum; it stays 99 only when no anticipation sets a lower
            // count.
            int requiredSymbolCountForVFX = 99;
            string hitSound = null;
            string matchSound = null;

            // all paylines and masks use the same disabled mask
            MachineMask disabledMask = Config.Paylines[0].DisabledMask;

            // Each anticipation kind is checked by its own type; anticipations of other kinds
            // still lower the VFX count but add no reels or symbols.
            foreach (Anticipation anticipation in Config.Anticipation)
            {
                if (anticipation is LineAnticipation)
                {
                    List<int> resultReels;
                    List<Point2> resultSymbols;
                    
                    // Later triggered anticipations overwrite the hit and match sounds, so the
                    // last one in config order wins.
                    if (((LineAnticipation)anticipation).IsAnticipated(line, out resultReels, out resultSymbols, disabledMask))
                    {
                        reels.AddRange(resultReels);
                        hitSound = anticipation.HitSound;
                        matchSound = anticipation.MatchSound;
                    }
                    //Symbols are necessary to animate at edge of reel, so they are always added
                    symbols.AddRange(resultSymbols);
                }
                else if (anticipation is SetLineAnticipation)
                {
                    List<int> resultReels;
                    List<Point2> resultSymbols;
                    
                    if (((SetLineAnticipation)anticipation).IsAnticipated(line, out resultReels, out resultSymbols, disabledMask))
                    {
                        reels.AddRange(resultReels);
                        hitSound = anticipation.HitSound;
                        matchSound = anticipation.MatchSound;
                    }
                    //Symbols are necessary to animate at edge of reel, so they are always added
                    symbols.AddRange(resultSymbols);
                }
                else if (anticipation is OrderedLineAnticipation)
                {
                    List<int> resultReels;
                    List<Point2> resultSymbols;

                    if (((OrderedLineAnticipation)anticipation).IsAnticipated(line, out resultReels, out resultSymbols, disabledMask))
                    {
                        reels.AddRange(resultReels);
                        hitSound = anticipation.HitSound;
                        matchSound = anticipation.MatchSound;
                    }
                    //Symbols are necessary to animate at edge of reel, so they are always added
                    symbols.AddRange(resultSymbols);
                }
                
                if (anticipation.RequiredSymbolCountForVFX < requiredSymbolCountForVFX)
                {
                    requiredSymbolCountForVFX = anticipation.RequiredSymbolCountForVFX;
                }
            }

            // SuperSymbols is always empty here.
            return new AnticipationResults() 
            { 
                Reels = reels,
                Symbols = symbols,
                SuperSymbols = new List<SuperSymbolAnticipationResult>(),
                HitSound = hitSound,
                MatchSound = matchSound,
                RequiredSymbolCountForVFX = requiredSymbolCountForVFX
            };
        }

        /// <summary>
        /// Moves each payline stop back by half the visible rows, e.g. with 3 visible rows a stop
        /// of 0 on a 20-stop reel becomes 19, the first visible row.
        /// </summary>
        private List<int> OffsetToCenter(List<int> position)
        {
            int middleIndex = Config.VisibleSymbolsPerReel / 2;
            return OffsetReelPosition(position, -middleIndex);
        }

        /// <summary>
        /// Works on a copy, so the caller's list is left unchanged, and wraps each reel by its own
        /// length.
        /// </summary>
        private List<int> OffsetReelPosition(List<int> position, int amount)
        {
            position = new List<int>(position);

            for (int i = 0; i < position.Count; ++i)
            {
                int reelNumberOfSymbols = LocalConfig.Layout[i].Count;

                // The remainder can be negative in C#, which the check below turns back into a
                // valid stop, e.g. -1 on a 20-stop reel becomes 19.
                position[i] = (position[i] + amount) % reelNumberOfSymbols;
                if (position[i] < 0)
                {
                    //Handle the case of negatives
                    position[i] += reelNumberOfSymbols;
                }
            }

            return position;
        }

        /// <summary>
        /// Same shift logic as ReelPositionToSinglePayline but records no shifts and sets no
        /// payline mask; IsNearMiss edits the returned payline in place.
        /// </summary>
        private PaylineSymbols ReelPositionToPartialPayline(List<int> position)
        {
            PaylineSymbols payline = new PaylineSymbols();

            // Every symbol gets the middle row as its y, the single payline row.
            int rowToCheck = LocalConfig.VisibleSymbolsPerReel / 2;
            for (int i = 0; i < position.Count; ++i)
            {
                //Figure out the lowest and highest shift possibilities
                int shift = 0;
                
                //Find out which direction this symbol will drop to!
                for (int j = -1; j <= 1; ++j)
                {
                    WeightedSymbol weighted = GetSymbolAtPosition(position[i] + j, i);
                    if (j < 0)
                    {
                        if (weighted.ShiftType == "-" || weighted.ShiftType == "+-")
                        {
                            shift = -1;
                            continue;
                        }
                    }
                    else if (j > 0)
                    {
                        if (weighted.ShiftType == "+" || weighted.ShiftType == "+-")
                        {
                            shift = 1;
                        }
                    }
                }

                payline.Add(new SymbolWithPosition()
                {
                    Symbol = GetSymbolAtPosition(position[i] + shift, i).Symbol,
                    x = i,
                    y = rowToCheck,
                }
                );
            }

            return payline;
        }

        /// <summary>
        /// Builds the visible window for each reel, centred on the payline stop, with wrapping at
        /// the reel ends.
        /// </summary>
        private MachineSymbols ReelPositionToMachineSymbols(List<int> position)
        {
            MachineSymbols result = new MachineSymbols();
            int rowToCheck = LocalConfig.VisibleSymbolsPerReel / 2;

            for (int x = 0; x < position.Count; ++x)
            {
                //New reel
                result.Add(new ReelSymbols());

                //Go down the whole reel and grab all the visible symbols
                int size = LocalConfig.VisibleSymbolsPerReel;
                for (int i = 0; i < size; ++i)
                {
                    // Row i maps to the stop offset from the centre, e.g. with 5 visible rows a
                    // stop of 10 covers stops 8 through 12.
                    int iPos = position[x] - (size / 2) + i;
                    WeightedSymbol weighted = GetSymbolAtPosition(iPos, x);
                    result[x].Add(weighted.Symbol);
                }
            }

            return result;
        }

        /// <summary>
        /// Nulls every cell more than one row from the middle, so scatter checks see at most three
        /// rows per reel; with 3 or fewer visible rows nothing is cleared.
        /// </summary>
        private void FilterMachineSymbolsForScatter(MachineSymbols symbols)
        {
            int middleSymbol = LocalConfig.VisibleSymbolsPerReel / 2;
            for (int i = 0; i < LocalConfig.ReelCount; ++i)
            {
                for (int j = 0; j < LocalConfig.VisibleSymbolsPerReel; ++j)
                {
                    if (Math.Abs(j - middleSymbol) > 1)
                    {
                        symbols[i][j] = null;
                    }
                }
            }
        }

        /// <summary>
        /// Finds, per reel, whether the payline shows the stop itself or a neighbour, records that
        /// shift, and attaches a payline mask covering only the middle row.
        /// </summary>
        private PaylineSymbols ReelPositionToSinglePayline(List<int> position, out List<int> shifts)
        {
            shifts = new List<int>();
            PaylineSymbols payline = new PaylineSymbols();

            int rowToCheck = LocalConfig.VisibleSymbolsPerReel / 2;
            for (int i = 0; i < position.Count; ++i)
            {
                //Figure out the lowest and highest shift possibilities
                int shift = 0;
                
                //Find out which direction this symbol will drop to!
                for (int j = -1; j <= 1; ++j)
                {
                    // Looks at the stops just before and just after the payline stop; their
                    // ShiftType marks say whether that neighbour moves onto the line.
                    WeightedSymbol weighted = GetSymbolAtPosition(position[i] + j, i);
                    if (j < 0)
                    {
                        if (weighted.ShiftType == "-" || weighted.ShiftType == "+-")
                        {
                            shift = -1;
                            // The continue only moves on to the next neighbour, so a following
                            // neighbour marked to shift still replaces -1 with 1; when both
                            // neighbours qualify, the shift is 1.
                            continue;
                        }
                    }
                    else if (j > 0)
                    {
                        if (weighted.ShiftType == "+" || weighted.ShiftType == "+-")
                        {
                            shift = 1;
                        }
                    }
                }

                // The symbol placed on the line is the one at the stop plus the shift, e.g. a stop
                // of 7 with shift -1 shows the symbol at stop 6.
                payline.Add(new SymbolWithPosition()
                {
                    Symbol = GetSymbolAtPosition(position[i] + shift, i).Symbol,
                    x = i,
                    y = rowToCheck,
                }
                );
                // The shift list lines up with the reels: -1, 0 or 1 per reel, later counted for
                // ShiftChance and turned into masks in the results file.
                shifts.Add(shift);
            }

            //Create a payline mask
            payline.Payline = new Payline(0, this.Config.ReelCount, this.Config.VisibleSymbolsPerReel);
            // One flag per visible row with only the centre row set, copied to every reel below.
            bool[] vector = new bool[this.Config.VisibleSymbolsPerReel];
            int centerSymbol = this.Config.VisibleSymbolsPerReel / 2;
            vector[centerSymbol] = true;

            MachineMask mask = payline.Payline.Mask;
            for(var i = 0 ; i < this.Config.ReelCount ; ++i)
            {
                mask[i] = new ReelMask(vector);
            }

            return payline;
        }

        /// <summary>
        /// Wraps a position that is at most one reel length out of range, e.g. -1 becomes the last
        /// stop and the reel length becomes 0.
        /// </summary>
        private WeightedSymbol GetSymbolAtPosition(int position, int reel)
        {
            int max = Config.Layout[reel].Count;

            if (position < 0)
            {
                position += max;
            }
            else if (position >= Config.Layout[reel].Count)
            {
                position %= max;
            }

            return Config.Layout[reel][position];
        }

        /// <summary>
        /// Takes a line payout config and symbol set and determines if that set is a near hit for that payout
        /// </summary>
        /// <returns></returns>
        private bool IsNearMiss(int index, SingleLineLossConfig config, out SLNearHitHint hint)
        {
            hint = null;

            // Works on its own decoded copy of the stops, because the loop below moves reels and
            // rebuilds symbols in place.
            List<int> reelPosition = IndexToReelPosition(index, new List<int>(new int[ReelCount]));
            PaylineSymbols partialPayline = ReelPositionToPartialPayline(reelPosition);

            //Determine our reel shift based on what we need
            //with scatters, we dont need consecutive symbols
            int shiftRequired = 1;
            bool scatter = false;
            // Scatter payouts move a reel by two stops instead of one.
            if (config.Payout.Type == "Scatter")
            {
                shiftRequired = 2;
                scatter = true;
            }

            //Try every reel to see if we *could* have won more
            for (int i = ReelCount - 1; i >=0; --i)
            {
                // Reels are tried from last to first; each one is first moved back by the shift
                // amount and checked, then moved forward, then restored, e.g. a stop of 0 on a
                // 20-stop reel with a shift of 1 goes to 19, then 1, then back to 0.
                OffsetPayline(partialPayline, reelPosition, i, -shiftRequired);

                // Scatter near misses are judged on the rebuilt and filtered visible window, not
                // on the payline.
                if(scatter == true)
                {
                    MachineSymbols machine = ReelPositionToMachineSymbols(reelPosition);
                    FilterMachineSymbolsForScatter(machine);

                    List<SymbolWithPosition> matches = (config.Payout as ScatterPayout).GetScatterMatches(machine, null);
                    if (matches != null)
                    {
                        // Returns at once with the payline still moved, so the hint's payline
                        // shows the line that would have hit.
                        hint = new SLNearHitHint(config, index, i, true, partialPayline);
                        return true;
                    }
                }
                else if (config.MatchesLine(partialPayline))
                {
                    hint = new SLNearHitHint(config, index, i, true, partialPayline);
                    return true;
                }

                //Act as if it could have dropped at least 2 reels and shifted downward onto the line
                OffsetPayline(partialPayline, reelPosition, i, 2 * shiftRequired);

                if (scatter == true)
                {
                    MachineSymbols machine = ReelPositionToMachineSymbols(reelPosition);
                    FilterMachineSymbolsForScatter(machine);

                    List<SymbolWithPosition> matches = (config.Payout as ScatterPayout).GetScatterMatches(machine, null);
                    if (matches != null)
                    {
                        hint = new SLNearHitHint(config, index, i, true, partialPayline);
                        return true;
                    }
                }
                else if (config.MatchesLine(partialPayline))
                {
                    // A line match after moving forward records false as the downward flag, unlike
                    // the earlier check.
                    hint = new SLNearHitHint(config, index, i, false, partialPayline);
                    return true;
                }

                //Return it to its previous shift state
                OffsetPayline(partialPayline, reelPosition, i, -shiftRequired);
            }

            // No single reel move of the configured size produced a match.
            return false;
        }

        /// <summary>
        /// Given the payline symbols shown, determine which payouts could apply
        /// </summary>
        /// <param name="payline"></param>
        /// <returns></returns>
        private List<SingleLinePayoutConfig> FindPayouts(PaylineSymbols payline, List<int> reelPosition)
        {
            //Do normal comparisons against the payouts given
            List<PaylineSymbols> actualWinPaylines = new List<PaylineSymbols>();
            // A config can appear more than once when several substituted paylines match it.
            List<SingleLinePayoutConfig> matchingConfigs = new List<SingleLinePayoutConfig>();

            // Built at most once per call and only if a scatter payout is checked; scatter results
            // do not depend on which substituted payline is being tested.
            MachineSymbols machine = null; //We cache this for performance (construction is slow)
            if (ContainsMysterySymbol(payline) == true)
            {
                actualWinPaylines.AddRange(GetMysterySymbolCombinations(payline));
            }
            else
            {
                actualWinPaylines.Add(payline);
            }

            foreach (PaylineSymbols actualPayline in actualWinPaylines)
            {
                for (int i = 0; i < LocalConfig.LinePayouts.Count; ++i)
                {
                    SingleLinePayoutConfig config = LocalConfig.LinePayouts[i];

                    if (config.Payout is LinePayout)
                    {
                        // Line payouts are checked against each substituted payline, so a mystery
                        // symbol counts as a win when any substitute completes the line.
                        if ((config.Payout as LinePayout).LineMatches(actualPayline, false) == true)
                        {
                            matchingConfigs.Add(config);
                        }
                    }
                    else if (config.Payout is ScatterPayout)
                    {
                        if (machine == null)
                        {
                            machine = ReelPositionToMachineSymbols(reelPosition);
                            FilterMachineSymbolsForScatter(machine);
                        }

                        List<SymbolWithPosition> matches = (config.Payout as ScatterPayout).GetScatterMatches(machine, null);
                        if (matches != null)
                        {
                            matchingConfigs.Add(config);
                        }
                    }
                }
            }

            return matchingConfigs;
        }

        /// <summary>
        /// Moves one reel and refreshes that reel's payline symbol from the new stop, without
        /// applying neighbour shifts.
        /// </summary>
        private void OffsetPayline(PaylineSymbols payline, List<int> reels, int reel, int amount)
        {
            OffsetSingleReel(reels, reel, amount);
            payline[reel].Symbol = GetSymbolAtPosition(reels[reel], reel).Symbol;
        }

        /// <summary>
        /// Wraps by at most one reel length in either direction, which covers the small moves
        /// IsNearMiss makes; the list is changed in place and also returned.
        /// </summary>
        private List<int> OffsetSingleReel(List<int> reels, int reel, int amount)
        {
            int reelLength = LocalConfig.Layout[reel].Count;
            reels[reel] += amount;

            if (reels[reel] < 0)
            {
                reels[reel] += reelLength;
            }
            else if (reels[reel] >= reelLength)
            {
                reels[reel] -= reelLength;
            }

            return reels;
        }

        #endregion

        #region Scripting Helper Methods

        /// <summary>
        /// Reverses OffsetToCenter, so a stop list in FinalPositions form gives the winnings the
        /// constructor's classification would find for it.
        /// </summary>
        public Winning[] GetWinningsForStop(List<int> finalPosition)
        {
            int midIndex = this.Config.VisibleSymbolsPerReel / 2;
            // Adds half the visible rows to turn first-visible-row positions back into payline
            // stops.
            List<int> previousPositions = OffsetReelPosition(finalPosition, midIndex); 
            
            List<int> shifts = null;
            PaylineSymbols payline = ReelPositionToSinglePayline(previousPositions, out shifts);
            List<SingleLinePayoutConfig> winPayouts = FindPayouts(payline, previousPositions);

            // Every matching payout becomes a line winning with the payline's multiplier total,
            // without the priority choice the constructor makes.
            return winPayouts.Select(c => new WinningLine()
            {
                Payout = c.Payout,
                Symbols = payline,
                Payline = payline.Payline,
                Multiplier = payline.GetMultiplierTotal(this.Config)
            }).ToArray();
        }

        #endregion

        #region Results File Methods
        /// <summary>
        /// Produces three tables keyed "wins", "losses" and "utterloss", each a list of rows whose
        /// first row is a header, from the bucket counts gathered in the constructor.
        /// </summary>
        public Dictionary<string, List<List<string>>> GetBucketSummary()
        {
            Dictionary<string, List<List<string>>> result = new Dictionary<string, List<List<string>>>();
            List<string> headers = new List<string>() { "Payout", "Overall Hit %", "StandardHit", "Wild Hits..." };
            List<List<string>> wins = new List<List<string>>();
            wins.Add(headers);
            foreach(SingleLinePayoutConfig config in LocalConfig.LinePayouts)
            {
                List<string> row = new List<string>();

                // Payouts with no overall chance are left out of the table.
                if(config.OverallHit <= 0)
                {
                    continue;
                }

                row.Add(config.Payout.ToString());
                row.Add(config.OverallHit.ToString("P6"));
                
                // A payout with a chance but no stored combinations gets one blank cell after its
                // hit percentage.
                if(!WinBuckets.ContainsKey(config))
                {
                    row.Add(string.Empty);
                    wins.Add(row);
                    continue;
                }

                WinBucket bucket = WinBuckets[config];
                
                //Add standard hit
                if(config.StandardHit > 0)
                {
                    // One column per shift with positive weight, e.g. "DontCare = 12" when 12
                    // combinations are stored under that shift.
                    for(int j = 0; j < config.ShiftBuckets.Length; ++j)
                    {
                        if(config.ShiftBuckets[j] > 0)
                        {
                            ShiftChance shiftChance = (ShiftChance)j;
                            int count = 0;
                            if(bucket.StandardWin.ContainsKey(shiftChance))
                            {
                                count = bucket.StandardWin[shiftChance].Count;
                            }

                            row.Add(string.Format("{0} = {1}", shiftChance.ToString(), count));
                        }
                    }
                }
                else
                {
                    row.Add("No standard hit chance");
                }

                //Add wild multiplier hits
                List<int> mults = bucket.WinWithWild.Keys.ToList();
                // Wild columns come in ascending multiplier order, each repeating the weighted
                // shifts.
                mults.Sort();
                foreach(int mult in mults)
                {

                    for(int j = 0; j < config.ShiftBuckets.Length; ++j)
                    {
                        if(config.ShiftBuckets[j] > 0)
                        {
                            ShiftChance shiftChance = (ShiftChance)j;
                            int count = 0;
                            if(bucket.WinWithWild[mult].ContainsKey(shiftChance))
                            {
                                count = bucket.WinWithWild[mult][shiftChance].Count;
                            }
                            row.Add(string.Format("Wildx{2} {0} = {1}", shiftChance.ToString(), count, mult));
                        }
                    }
                }

                wins.Add(row);
            }
            result["wins"] = wins;

            List<List<string>> losses = new List<List<string>>();
            losses.Add(new List<string>(){ "Payout", "Chance", "PatternMatch", "Count" });
            // Loss configs are optional, so a null list is treated as empty.
            foreach(SingleLineLossConfig config in LocalConfig.LossConfigs ?? Enumerable.Empty<SingleLineLossConfig>())
            {
                if(!LossBuckets.ContainsKey(config))
                {
                    continue;
                }

                List<string> row = new List<string>();

                row.Add(config.Payout.ToString());
                row.Add(config.LossChance.ToString("P6"));
                row.Add(config.OptionalPatternType.ToString());

                LossBucket bucket = LossBuckets[config];
                // The count covers the no-wild bucket and every wild sub-bucket together.
                int count = bucket.NoWild.SumOfStops();
                foreach(KeyValuePair<int, ShiftBucket<LossInfo>> kvp in bucket.WithWild)
                {
                    count += kvp.Value.SumOfStops();
                }

                row.Add(count.ToString());
                losses.Add(row);
            }
            result["losses"] = losses;

            List<List<string>> uls = new List<List<string>>();
            // Utter losses are reported only as a count.
            uls.Add(new List<string>(){ "Utter Loss Count:", CompleteLosses.Count.ToString()});
            result["utterloss"] = uls;
            return result;
        }

        /// <summary>
        /// Recomputes the stop's shifts from its index and stores them as the entry's up and down
        /// masks.
        /// </summary>
        private void PopulateShifts(int index, ResultsFileEntry fileEntry)
        {
            List<int> shifts;
            List<int> results = new List<int>(new int[ReelCount]);
            ReelPositionToSinglePayline(IndexToReelPosition(index, results), out shifts);
            fileEntry.PopulateShiftMasks(shifts);
        }

        /// <summary>
        /// Writes one weighted line per stored combination to Results.dat, sorted by combination
        /// index, where each weight is that combination's share of one billion and the utter losses
        /// share whatever chance is left after all loss and win buckets.
        /// </summary>
        public void GenerateResultsFile(string path)
        {
            List<ResultsFileEntry> resultsFileEntries = new List<ResultsFileEntry>();
            // Starts at 1 and loses each loss chance and each payout's overall hit; the remainder
            // is spread over the utter losses at the end.
            double basePercent = 1;
            //For each of the losses, multiply the weights to get the totals so the bucket makes sense
            double shiftWeightTotal = 0;
            // Weights are chances times one billion, truncated to int by Convert.ToInt32 rounding.
            double weightScale = 1000000000;

            // Only loss configs that got a bucket in the constructor are exported.
            foreach (KeyValuePair<SingleLineLossConfig, LossBucket> lossBucketKvp in LossBuckets)
            {
                double basePercentOfBucket = lossBucketKvp.Key.LossChance;
                basePercent -= basePercentOfBucket;

                double noWildShare = lossBucketKvp.Key.NoWild;
                // Reset for each loss bucket so shift weights from one bucket never mix with
                // another.
                shiftWeightTotal = 0;

                //Find the total percentage of the shifts
                foreach (KeyValuePair<ShiftChance, List<LossInfo>> shiftStops in lossBucketKvp.Value.NoWild)
                {
                    // Only shifts that actually hold stops share the weight, so a weighted shift
                    // with no stops does not take a part of the bucket's chance.
                    if (shiftStops.Value.Count > 0)
                    {
                        shiftWeightTotal += lossBucketKvp.Key.ShiftBuckets[(int)shiftStops.Key];
                    }
                }

                foreach (KeyValuePair<ShiftChance, List<LossInfo>> shiftStops in lossBucketKvp.Value.NoWild)
                {
                    // A shift's share is its weight over the total weight of the non-empty shifts,
                    // e.g. weights 3 and 1 give 0.75 and 0.25.
                    double shiftPercent = lossBucketKvp.Key.ShiftBuckets[(int)shiftStops.Key] / shiftWeightTotal;

                    if (shiftPercent <= 0)
                    {
                        shiftPercent = 0;
                    }

                    foreach (LossInfo lossInfo in shiftStops.Value)
                    {
                        ResultsFileEntry shiftOutput = new ResultsFileEntry();

                        // A zero NoWild share counts as the whole bucket, which matches Spin
                        // drawing all of this loss from NoWild when no wild chances are defined.
                        if (noWildShare == 0)
                        {
                            noWildShare = 1;
                        }

                        // Worked weight: a loss chance of 0.2, NoWild share 0.5, shift share 0.75
                        // and 150 stops give 0.2 × 0.5 × 0.75 × 1e9 / 150 = 500000 per stop.
                        shiftOutput.Weight = Convert.ToInt32(basePercentOfBucket * noWildShare * shiftPercent * weightScale / shiftStops.Value.Count);
                        shiftOutput.Index = lossInfo.Index;

                        PopulateShifts(lossInfo.Index, shiftOutput);

                        resultsFileEntries.Add(shiftOutput);
                    }
                }

                foreach (KeyValuePair<int, ShiftBucket<LossInfo>> wildWinKvp in lossBucketKvp.Value.WithWild)
                {
                    // Wild sub-buckets take their share from the wild chance with the same
                    // multiplier; without one the share and so the weight are 0.
                    WildPayout wildPayout = lossBucketKvp.Key.WildChances.Find(w => w.Multiplier == wildWinKvp.Key);

                    double wildPayoutPercent = 0;
                    if (wildPayout != null)
                    {
                        wildPayoutPercent = wildPayout.Chance;
                    }

                    shiftWeightTotal = 0;

                    //Find the total percentage of the shifts
                    foreach (KeyValuePair<ShiftChance, List<LossInfo>> shiftStops in wildWinKvp.Value)
                    {
                        if (shiftStops.Value.Count > 0)
                        {
                            shiftWeightTotal += lossBucketKvp.Key.ShiftBuckets[(int)shiftStops.Key];
                        }
                    }

                    foreach (KeyValuePair<ShiftChance, List<LossInfo>> shiftStops in wildWinKvp.Value)
                    {
                        double shiftPercent = lossBucketKvp.Key.ShiftBuckets[(int)shiftStops.Key] / shiftWeightTotal;

                        if (shiftPercent <= 0)
                        {
                            shiftPercent = 0;
                        }

                        foreach (LossInfo lossInfo in shiftStops.Value)
                        {
                            ResultsFileEntry shiftOutput = new ResultsFileEntry();

                            // Same formula as the no-wild stops, with the wild chance in place of
                            // the NoWild share.
                            shiftOutput.Weight = Convert.ToInt32(basePercentOfBucket * wildPayoutPercent * shiftPercent * weightScale / shiftStops.Value.Count);
                            shiftOutput.Index = lossInfo.Index;

                            PopulateShifts(lossInfo.Index, shiftOutput);

                            resultsFileEntries.Add(shiftOutput);
                        }
                    }
                }
            }

            //Standard winning wins
            foreach (KeyValuePair<SingleLinePayoutConfig, WinBucket> winBucketKvp in WinBuckets)
            {
                // Each payout's overall hit is taken from the remainder left for utter losses.
                double basePercentOfBucket = winBucketKvp.Key.OverallHit;
                basePercent -= basePercentOfBucket;

                // Standard stops share the payout's chance in proportion to StandardHit, e.g. an
                // overall hit of 0.1 with StandardHit 0.7 gives 0.07 to spread over the standard
                // shifts.
                double standardHitShare = winBucketKvp.Key.StandardHit;
                shiftWeightTotal = 0;

                //Find the total percentage of the shifts
                foreach (KeyValuePair<ShiftChance, List<int>> shiftStops in winBucketKvp.Value.StandardWin)
                {
                    if (shiftStops.Value.Count > 0)
                    {
                        shiftWeightTotal += winBucketKvp.Key.ShiftBuckets[(int)shiftStops.Key];
                    }
                }
            
                foreach (KeyValuePair<ShiftChance, List<int>> shiftStops in winBucketKvp.Value.StandardWin)
                {
                    double shiftPercent = winBucketKvp.Key.ShiftBuckets[(int)shiftStops.Key] / shiftWeightTotal;

                    if (shiftPercent <= 0)
                    {
                        shiftPercent = 0;
                    }

                    foreach (int stopIndex in shiftStops.Value)
                    {
                        ResultsFileEntry shiftOutput = new ResultsFileEntry();

                        // Split exactly as for losses: bucket chance times share times shift
                        // fraction, divided evenly among the stops in that shift.
                        shiftOutput.Weight = Convert.ToInt32(basePercentOfBucket * standardHitShare * shiftPercent * weightScale / shiftStops.Value.Count);
                        shiftOutput.Index = stopIndex;

                        //Figure out the winning payline
                        List<int> shifts;
                        List<int> results = new List<int>(new int[ReelCount]);
                        PaylineSymbols winningPayline = ReelPositionToSinglePayline(IndexToReelPosition(stopIndex, results), out shifts);

                        //Create the result amount,
                        shiftOutput.Winnings = new List<Resource>() 
                        {
                            new Resource()
                            {
                                Name = winBucketKvp.Key.Payout.RewardType,
                                Count = winBucketKvp.Key.Payout.Amount,
                            }
                        };

                        // One decimal digit per reel, 1 where the payline symbol is one of the
                        // payout's symbols or is wild, e.g. a match on the first two of three
                        // reels gives 110.
                        shiftOutput.WinMask = 0;
                        foreach (SymbolWithPosition pos in winningPayline)
                        {
                            shiftOutput.WinMask *= 10;

                            if (winBucketKvp.Key.Payout.GetMatchingSymbols().Contains(pos.Symbol) || (pos.Symbol.IsWild()))
                            {
                                shiftOutput.WinMask++;
                            }
                        }

                        // Replay chances are written in thousandths as integers, e.g. 0.05 becomes
                        // 50; replays with a count of zero are left out.
                        foreach (ReplayPayout replayPayout in winBucketKvp.Key.ReplayChances)
                        {
                            if (replayPayout.ReplayCount > 0)
                            {
                                shiftOutput.ReplayChances.Add(Convert.ToInt32(replayPayout.Chance * 1000));
                            }
                        }

                        resultsFileEntries.Add(shiftOutput);
                    }
                }

                foreach (KeyValuePair<int, ShiftBucket<int>> wildWinKvp in winBucketKvp.Value.WinWithWild)
                {
                    // The wild sub-bucket's key is matched to a wild chance by multiplier;
                    // unmatched keys export with weight 0.
                    WildPayout wildPayout = winBucketKvp.Key.WildChances.Find(w => w.Multiplier == wildWinKvp.Key);

                    double wildPayoutPercent = 0;
                    if (wildPayout != null)
                    {
                        wildPayoutPercent = wildPayout.Chance;
                    }

                    shiftWeightTotal = 0;

                    //Find the total percentage of the shifts
                    foreach (KeyValuePair<ShiftChance,List<int>> shiftStops in wildWinKvp.Value)
                    {
                        if (shiftStops.Value.Count > 0)
                        {
                            shiftWeightTotal += winBucketKvp.Key.ShiftBuckets[(int)shiftStops.Key];
                        }
                    }

                    foreach (KeyValuePair<ShiftChance, List<int>> shiftStops in wildWinKvp.Value)
                    {
                        double shiftPercent = winBucketKvp.Key.ShiftBuckets[(int)shiftStops.Key] / shiftWeightTotal;

                        if (shiftPercent <= 0)
                        {
                            shiftPercent = 0;
                        }

                        foreach (int stopIndex in shiftStops.Value)
                        {
                            ResultsFileEntry shiftOutput = new ResultsFileEntry();

                            // Same weight formula as the standard stops, using the wild chance
                            // instead of StandardHit.
                            shiftOutput.Weight = Convert.ToInt32(basePercentOfBucket *  wildPayoutPercent * shiftPercent * weightScale / shiftStops.Value.Count);
                            shiftOutput.Index = stopIndex;

                            //Figure out the winning payline
                            List<int> shifts;
                            List<int> results = new List<int>(new int[ReelCount]);
                            PaylineSymbols winningPayline = ReelPositionToSinglePayline(IndexToReelPosition(stopIndex, results), out shifts);

                            //Create the result amount,
                            if (winBucketKvp.Key.Payout.FixedPayout)
                            {
                                // fixed payout override to config amount
                                shiftOutput.Winnings = new List<Resource>() 
                                {
                                    new Resource()
                                    {
                                        Name = winBucketKvp.Key.Payout.RewardType,
                                        Count = winBucketKvp.Key.Payout.Amount,
                                    }
                                };
                            }
                            else
                            {
                                // Non-fixed wild wins scale the base amount by the bucket's
                                // multiplier, e.g. an amount of 10 in the x4 bucket exports 40.
                                shiftOutput.Winnings = new List<Resource>() 
                                {
                                    new Resource()
                                    {
                                        Name = winBucketKvp.Key.Payout.RewardType,
                                        Count = winBucketKvp.Key.Payout.Amount * wildWinKvp.Key,
                                    }
                                };
                            }

                            //Figure out the win mask
                            shiftOutput.WinMask = 0;
                            int symbolIndex = 0;
                            foreach (SymbolWithPosition pos in winningPayline)
                            {
                                shiftOutput.WinMask *= 10;

                                if (winBucketKvp.Key.Payout.GetMatchingSymbols().Contains(pos.Symbol) || (pos.Symbol.IsWild()))
                                {
                                    shiftOutput.WinMask++;

                                    // Mystery wilds also export the multipliers of the first three
                                    // symbols of the first stored substituted payline for this
                                    // multiplier.
                                    if (pos.Symbol.IsWild() && pos.Symbol.IsMysteryWild())
                                    {
                                        if (MysteryPossibilities.ContainsKey(stopIndex) && (wildPayout != null))
                                        {
                                            //Go get the mystery win chance
                                            List<PaylineSymbols> options = MysteryPossibilities[stopIndex][(int)wildPayout.Multiplier];
                                            PaylineSymbols option = options[0];

                                            // Appended after the replay field, e.g. ":MW=2,1,3"
                                            // for symbol multipliers 2, 1 and 3.
                                            shiftOutput.MysteryWild = ":MW=" + option[0].Symbol.Multiplier + ","
                                                + option[1].Symbol.Multiplier + "," + option[2].Symbol.Multiplier;
                                        }
                                        else
                                        {
                                            //Throw away this result - it's invalid!
                                            shiftOutput = new ResultsFileEntry();
                                        }

                                    }
                                }
                                symbolIndex++;
                            }

                            PopulateShifts(stopIndex, shiftOutput);

                            foreach (ReplayPayout replayPayout in winBucketKvp.Key.ReplayChances)
                            {
                                if (replayPayout.ReplayCount > 0)
                                {
                                    shiftOutput.ReplayChances.Add(Convert.ToInt32(replayPayout.Chance * 1000));
                                }
                            }

                            resultsFileEntries.Add(shiftOutput);
                        }
                    }
                }
            }

            //Utter losses
            foreach (int stopIndex in CompleteLosses)
            {
                ResultsFileEntry entry = new ResultsFileEntry();

                // The leftover chance is split evenly, e.g. 0.65 left over across 1000 utter
                // losses gives 650000 each.
                entry.Weight = Convert.ToInt32(basePercent * weightScale / CompleteLosses.Count);
                entry.Index = stopIndex;

                PopulateShifts(stopIndex, entry);

                resultsFileEntries.Add(entry);
            }

            //Sort by index and put place in their new home
            resultsFileEntries.Sort(delegate (ResultsFileEntry a, ResultsFileEntry b)
            {
                return a.Index.CompareTo(b.Index);
            });

            int totalWeight = 0;
            foreach (ResultsFileEntry result in resultsFileEntries)
            {
                totalWeight += result.Weight;
            }

            ASCIIEncoding encoding = new ASCIIEncoding();
            // FileMode.Create replaces any existing Results.dat in the given folder, and each
            // entry is written as ASCII text, one line per entry.
            using (FileStream file = new FileStream(path + "/Results.dat", FileMode.Create))
            {
                foreach (ResultsFileEntry entry in resultsFileEntries)
                {
                    byte[] bytes = encoding.GetBytes(entry.GetFileString());
                    file.Write(bytes, 0, bytes.Length);
                }
            }
        }

        /// <summary>
        /// One exported combination: its index, weight, win and shift masks, winnings and optional
        /// replay and mystery data, turned into one text line by GetFileString.
        /// </summary>
        private class ResultsFileEntry
        {
            public List<Resource> Winnings = new List<Resource>();
            //Probably should be double but ain't nobody got time fer that
            public List<int> ReplayChances = new List<int>();
            public string MysteryWild = string.Empty;
            /// <summary>
            /// The combination index the line describes; entries are sorted by it before writing.
            /// </summary>
            public int Index;
            /// <summary>
            /// Share of one billion given to this combination, as computed in GenerateResultsFile.
            /// </summary>
            public int Weight;
            /// <summary>
            /// Decimal digits, one per reel, where 1 marks a reel that takes part in the win.
            /// </summary>
            public int WinMask;
            public int AnticipationMask;
            /// <summary>
            /// Decimal digits, one per reel, where 1 marks a reel whose payline symbol came from
            /// the stop after the payline stop.
            /// </summary>
            public int ShiftUpMask;
            /// <summary>
            /// Decimal digits, one per reel, where 1 marks a reel whose payline symbol came from
            /// the stop before the payline stop.
            /// </summary>
            public int ShiftDownMask;

            private static Dictionary<string, int> resourceMapping = new Dictionary<string, int>() {
                {"Credits", 0},
                {"Bonus", 1},
                {"FreeSpin", 2},
                {"Token", 3}
            };

            public ResultsFileEntry() {}

            /// <summary>
            /// The copy shares the Winnings and ReplayChances lists with this entry rather than
            /// copying them.
            /// </summary>
            public ResultsFileEntry Clone()
            {
                return new ResultsFileEntry
                {
                    Index = this.Index,
                    Weight = this.Weight,
                    WinMask = this.WinMask,
                    AnticipationMask = this.AnticipationMask,
                    ShiftUpMask = this.ShiftUpMask,
                    ShiftDownMask = this.ShiftDownMask,
                    Winnings = this.Winnings,
                    ReplayChances = this.ReplayChances
                };
            }

            public string GetFileString()
            {
               // Colon-separated fields, e.g. "845:500000:110:0:1:100:0=40:RP=50" followed by a
               // newline; the replay and mystery parts are empty when unused.
               return Index + ":" + Weight + ":" + WinMask + ":" + AnticipationMask + ":" + ShiftUpMask + ":" + ShiftDownMask + ":" + 
                        GenerateWinningsString()+ GenerateReplayChances() + GenerateMysteryWild() + "\n";
            }

            /// <summary>
            /// Builds comma-separated code=count pairs, e.g. 40 credits and 2 free spins give
            /// "0=40,2=2".
            /// </summary>
            private string GenerateWinningsString()
            {
                // An entry with no winnings still writes "0" so the field is never empty.
                if(Winnings.Count == 0)
                {
                    return "0";
                }

                string result = string.Empty;
                foreach(Resource res in Winnings)
                {
                    string resourceCode = string.Empty;
                    switch (res.Name)
                    {
                        case "Credits":
                            resourceCode = "0";
                            break;
                        case "Bonus":
                            resourceCode = "1";
                            break;
                        case "FreeSpin":
                            resourceCode = "2";
                            break;
                        default:
                            resourceCode = "3";
                            continue;
                    }

                    if (!string.IsNullOrEmpty(result))
                    {
                        result += ",";
                    }

                    result += resourceCode + "=" + res.Count;
                }

                return result;
            }

            private string GenerateMysteryWild()
            {
                return MysteryWild;
            }

            /// <summary>
            /// Produces ":RP=" followed by the comma-separated chances, e.g. 50 and 10 give
            /// ":RP=50,10", or an empty string when there are none.
            /// </summary>
            private string GenerateReplayChances()
            {
                string result = ":RP=";
                
                if (ReplayChances.Count() > 0)
                {
                    int i = 0;
                    foreach(int replay in ReplayChances)
                    {
                        // The comma goes after every value except the last.
                        if (i < ReplayChances.Count() - 1)
                        {
                            result += "" + replay + ",";
                        }
                        else
                        {
                            result += replay;
                        }
                        i++;
                    }
                }
                else
                {
                    result = string.Empty;
                }

                return result;
            }

            /// <summary>
            /// Builds both masks one reel at a time from left to right, e.g. shifts [-1, 0, 1] give
            /// a down mask of 100 and an up mask of 1.
            /// </summary>
            public void PopulateShiftMasks(List<int> shifts)
            {
                ShiftDownMask = 0;
                ShiftUpMask = 0;
                for (int i = 0; i < shifts.Count; ++i)
                {
                    ShiftDownMask *= 10;
                    ShiftUpMask *= 10;

                    if (shifts[i] < 0)
                    {
                        ShiftDownMask++;
                    }
                    else if (shifts[i] > 0)
                    {
                        ShiftUpMask++;
                    }
                }
            }
        }

        /// <summary>
        /// Records a near miss found by IsNearMiss: the loss config, the combination index, which
        /// reel was moved, the direction flag, and the payline as it looked with that reel moved.
        /// </summary>
        private class SLNearHitHint
        {
            public SLNearHitHint() { }
            public SLNearHitHint(SingleLineLossConfig lossConfig, int index, int reelIndex, bool downward, PaylineSymbols hitPayline)
            {
                this.LossConfig = lossConfig;
                this.Index = index;
                this.ReelIndex = reelIndex;
                // Copied into the client-facing NearHitHint by Spin when this loss is dealt.
                this.Downward = downward;
                this.PaylineHitting = hitPayline;
            }

            public SingleLineLossConfig LossConfig { get; set; }
            public int Index { get; set; }
            public int ReelIndex { get; set; }
            public bool Downward { get; set; }
            public PaylineSymbols PaylineHitting { get; set; }
        }
        #endregion

        #region Helper Classes

        /// <summary>
        /// One row of the outcome table: either a payout or, when IsLoss is set, a loss config,
        /// with the cumulative upper bound of its chance.
        /// </summary>
        public class PayoutBucket
        {
            public PayoutBucket() { }

            public SingleLinePayoutConfig Payout { get; set; }
            public SingleLineLossConfig Loss { get; set; }
            /// <summary>
            /// Upper bound of the running chance total; the bucket covers rolls above the previous
            /// bucket's Percent up to and including this value.
            /// </summary>
            public double Percent { get; set; }
            public bool IsLoss { get; set; }
        }

        /// <summary>
        /// A stored loss combination, with the near-hit hint kept so Spin can send it on without
        /// recomputing.
        /// </summary>
        private class LossInfo
        {
            public LossInfo() { }

            public int Index { get; set; }
            public SLNearHitHint NearHitHint { get; set; }
        }

        /// <summary>
        /// Maps each shift chance to the combination entries stored under it; used at both the win
        /// and the loss level.
        /// </summary>
        public class ShiftBucket<T> : Dictionary<ShiftChance, List<T>>
        {
            public ShiftBucket() { }

            /// <summary>
            /// Starts at the key picked by randomNumber modulo the key count and walks the keys in
            /// order until one has entries, e.g. keys [A, B] with randomNumber 7 start at B and
            /// fall back to A if B is empty.
            /// </summary>
            public ShiftChance GetRandomExistingShift(int randomNumber)
            {
                List<ShiftChance> keys = Keys.ToList();
                int basePick = randomNumber % keys.Count;

                for (int i = 0; i < keys.Count; ++i)
                {
                    int result = (basePick + i) % keys.Count;
                    List<T> bucket = this[keys[result]];

                    if (bucket.Count > 0)
                    {
                        return keys[result];
                    }
                }

                // When every list is empty the starting key is returned anyway, which callers
                // treat as a failure only if that key is missing.
                return keys[basePick];
            }

            /// <summary>
            /// Total number of stored entries across all shifts, used to check that a bucket has
            /// anything to draw.
            /// </summary>
            public int SumOfStops()
            {
                int result = 0;
                foreach (KeyValuePair<ShiftChance, List<T>> kvp in this)
                {
                    result += this[kvp.Key].Count;
                }
                return result;
            }
        }

        /// <summary>
        /// Keys are integer wild multipliers, e.g. 2 for a x2 wild, each holding its own shift
        /// buckets.
        /// </summary>
        public class WildMultiplierBucket<T> : Dictionary<int, ShiftBucket<T>> { }

        /// <summary>
        /// A payout's winning combinations, kept apart as no-wild standard hits and wild hits by
        /// multiplier, so Spin can honour StandardHit and the wild chances separately.
        /// </summary>
        public class WinBucket
        {
            public WinBucket()
            {
                StandardWin = new ShiftBucket<int>();
                WinWithWild = new WildMultiplierBucket<int>();
            }

            public ShiftBucket<int> StandardWin { get; set; }
            public WildMultiplierBucket<int> WinWithWild { get; set; }
        }

        /// <summary>
        /// A loss config's combinations, kept apart as no-wild entries and wild entries by
        /// multiplier; wild entries exist only for loss configs that define wild chances.
        /// </summary>
        private class LossBucket
        {
            public LossBucket()
            {
                NoWild = new ShiftBucket<LossInfo>();
                WithWild = new WildMultiplierBucket<LossInfo>();
            }

            public WildMultiplierBucket<LossInfo> WithWild { get; set; }
            public ShiftBucket<LossInfo> NoWild { get; set; }
        }

        #endregion
    }
}
