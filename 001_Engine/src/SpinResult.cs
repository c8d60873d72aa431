/*
 * Spin records one machine spin: its bet, machine, time, user, options and a SpinResult holding
 * the reel outcome and winnings. AllWinnings turns each Winning into payout resources, scaling by
 * the bet except for jackpots and bonus winnings, and GetCreditsAwarded sums the credit entries of
 * that list. SpinResult gathers the per-spin outputs, and only its list members for winnings,
 * respin landings, display mechanics and flush effects are created up front. SpinResultWeights
 * holds an up, neutral and down weight for one ResultType.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Engine
{
    public class Spin
    {
        public Spin ()
        {
            // Result is created here so a new Spin starts with an empty winnings list, which
            // AllWinnings reads through Result.Winnings.
            Result = new SpinResult ();
        }

        public string MachineName { get; set; }

        public double BetAmount { get; set; }

        public DateTime SpinTime { get; set; }

        public SpinResult Result { get; set; }

        public User User { get; set; }

        public SpinOptions SpinOptions { get; set; }

        /// <summary>
        /// Return a combined list of all winnings from all winning lines
        /// For progressive win and jackpot, return payout resource 
        /// </summary>
        /// <returns>combined list of all winnings</returns>
        public List<Resource> AllWinnings()
        {
            List<Resource> results = new List<Resource>();

            // Each winning adds one resource, and a BonusFragment reward adds a second; the type
            // tests run in order, so a winning matching more than one type takes the first branch.
            foreach (Winning win in Result.Winnings)
            {
                if (win is WinningProgressiveJackpot)
                {
                    WinningProgressiveJackpot progressiveJackpotWin = (WinningProgressiveJackpot)win;
                    // Both jackpot kinds are added as their raw payout amount under Credits, with
                    // no bet scaling or multiplier applied.
                    results.Add(new Resource { Name = "Credits", Count = progressiveJackpotWin.Payout.Amount });
                }
                else if (win is WinningJackpot)
                {
                    WinningJackpot jackpotWin = (WinningJackpot)win;
                    results.Add(new Resource { Name = "Credits", Count = jackpotWin.Payout.Amount });
                }
                else if (win is BonusWinning)
                {
                    // Bonus winnings are scaled against a bet of 1 rather than BetAmount, unlike
                    // the line winnings below.
                    results.Add(win.Payout.GetScaledPayout(1, User, win.Multiplier, SpinOptions));
                }
                else
                {
                    results.Add(win.Payout.GetScaledPayout(BetAmount, User, win.Multiplier, SpinOptions));
                }

                // Reward types containing BonusFragment but not Ante get an extra entry named with
                // Ante appended; e.g. RewardType BonusFragment, Amount 2, Multiplier 3, BetAmount
                // 10 adds BonusFragmentAnte with Count 60.
                if (win.Payout.RewardType.Contains("BonusFragment") && !win.Payout.RewardType.Contains("Ante"))
                {
                    results.Add(new Resource
                    {
                        Name = win.Payout.RewardType + "Ante",
                        Count = win.Payout.Amount * win.Multiplier * BetAmount
                    });
                }
            }

            return results;
        }

        public bool KeepGoing;

        /// <summary>
        /// Rebuilds the full winnings list on every call and sums Count over entries named exactly
        /// Credits; other resource names are ignored, and a spin with no winnings returns 0.
        /// </summary>
        public double GetCreditsAwarded()
        {
            double coins = 0;
            List<Resource> winnings = AllWinnings();

            foreach (Resource r in winnings)
            {
                if (r.Name == "Credits")
                {
                    coins += r.Count;
                }
            }

            return coins;
        }
    }

    public class SpinResult
    {
        public SpinResult()
        {
            // Only these four lists start empty; the other collection and object properties stay
            // null until the spin logic sets them.
            Winnings = new List<Winning>();
            RespinSymbolLanding = new List<RespinData>();
            DisplayMechanics = new List<DisplayMechanic>();
            FlushVFXResults = new List<FlushVFXResult>();
        }

        public List<int> FinalPositions { get; set; }

        public List<int> PositionShifts { get; set; }

        public List<Winning> Winnings { get; set; }

        public List<Resource> WinningResources { get; set; }

        public List<Resource> NonWinningResources { get; set; }

        public double SpinExp { get; set; }

        public MachineLevelUp MachineLevelUp { get; set; }

        public AnticipationResults AnticipationResults { get; set; }

        public List<Engine.Config.Achievement> CompletedAchievements { get; set; }

        public List<Engine.Config.AchievementGroupReward> CompletedGroupAchievements { get; set; }

        public HypeHint HypeHint { get; set; }

        public MysteryReveal MysteryReveal { get; set; }

        public double ReplayCount { get; set; }

        public List<RespinData> RespinSymbolLanding { get; set; }

        public MachineSymbols MachineSymbols { get; set; }

        public bool IsLockedReelsLastSpin { get; set; }

        public Resource SpinCost { get; set; }

        public Queue<PickRandomResult> TotalPicks { get; set; }

        public HypeResults HypeResults { get; set; }

        public List<DisplayMechanic> DisplayMechanics { get; set; }

        public List<FlushVFXResult> FlushVFXResults { get; set; }

        public MultiScatterJackpotResult MultiScatterJackpotResult { get; set; }

        public LockedReelResult LockedReelResult { get; set; }

        public string WinningAssetName { get; set; }
    }

    public class SpinResultWeights
    {
        public ResultType Type;
        public float UpWeight;
        public float NeutralWeight;
        public float DownWeight;
    }
}
