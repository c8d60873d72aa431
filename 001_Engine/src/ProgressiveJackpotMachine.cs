/*
 * Decides whether a spin wins a progressive jackpot. CalculateJackpotWin requires a config and a
 * bet of at least MinBet, then rolls a tier with RollForJackpotChanceWin. A winning roll pays the
 * user's current pot for that tier, rounded down, with an optional bet-based scale. Any failed
 * condition yields null.
 */
using System;

namespace Engine
{
    public class ProgressiveJackpotMachine
    {
        public ProgressiveJackpotMachine(ProgressiveJackpotConfig inConfig)
        {
            progressiveJackpotConfig = inConfig;
        }

        public ProgressiveJackpotConfig progressiveJackpotConfig
        {
            get;
            private set;
        }

        public WinningProgressiveJackpot CalculateJackpotWin(SpinResult result, User user, Random Rand)
        {
            if (progressiveJackpotConfig != null)
            {
                if (user.BetAmount >= progressiveJackpotConfig.MinBet)
                {
                    string jackpotType = RollForJackpotChanceWin(progressiveJackpotConfig, Rand);
                    if (jackpotType != null)
                    {
                        long jackpotCap = 0;
                        double jackpotPayout = 0.0;
                        double jackpotScale = 1.0;
                        
                        if (jackpotType == "MiniJackpot")
                        {
                            jackpotCap = progressiveJackpotConfig.MiniJackpotCap;
                        }
                        else if (jackpotType == "MajorJackpot")
                        {
                            jackpotCap = progressiveJackpotConfig.MajorJackpotCap;
                        }
                        else if (jackpotType == "GrandJackpot")
                        {
                            jackpotCap = progressiveJackpotConfig.GrandJackpotCap;
                        }
                        
                        // A cap of zero or less disables the tier, so a roll landing on it pays
                        // nothing.
                        if (jackpotCap <= 0)
                        {
                            return null;
                        }
                        
                        // A pot pays whole credits.
                        jackpotPayout = Math.Floor(user.GetJackpot(progressiveJackpotConfig.Id, jackpotType, 0));
                        // The scale is the bet over MinBet and never drops below 1, e.g. a bet of
                        // 500 against MinBet 100 scales by 5.
                        if (progressiveJackpotConfig.EnableScale)
                        {
                            jackpotScale = user.BetAmount/progressiveJackpotConfig.MinBet;
                            if (jackpotScale < 1.0)
                            {
                                jackpotScale = 1.0;
                            }
                        }
                        return new WinningProgressiveJackpot(jackpotPayout, jackpotType, jackpotScale);
                    }
                }
            }

            return null;
        }

        private string RollForJackpotChanceWin(ProgressiveJackpotConfig jackpotConfig, Random rand)
        {
            double draw = rand.NextDouble(); // 0.00 - 1.00
            // Tiers occupy consecutive bands of the draw. Example: chances 0.01, 0.05 and 0.1 give
            // Grand below 0.01, Major from 0.01 to 0.06 and Mini from 0.06 to 0.16. A draw of 0.03
            // becomes 0.02 after the Grand subtraction and wins Major; draws of 0.16 or more win
            // nothing.
            if (draw < jackpotConfig.GrandWinChance)
            {
                return "GrandJackpot";
            }
            
            draw -= jackpotConfig.GrandWinChance;
            if (draw < jackpotConfig.MajorWinChance)
            {
                return "MajorJackpot";
            }
            
            draw -= jackpotConfig.MajorWinChance;
            if (draw < jackpotConfig.MiniWinChance)
            {
                return "MiniJackpot";
            }
            
            return null;
        }
    }
}
