/*
 * Holds one player level's tuning values: experience needed, grants, bonuses, luck, balance
 * thresholds, quest rewards, experience multipliers and bands. LevelWithPercentage pairs a Level
 * with a float percentage.
 */
namespace Engine
{
    public class Level
    {
        public int LevelNum { get; set; }
        public double RequiredExp { get; set; } //Exp needed to complete this level
        public double ExpSpinMultiplier { get; set; } //Flat multiplier to apply to every bet,
        public double CreditGrant { get; set; } //Credit grant per level
        public double WinPointsGrant { get; set; }
        public double DailyBonus { get; set; }
        public string DialogType { get; set; }
        public double LevelLuckFactor { get; set; }
        public double LevelLuckFactor1 { get; set; }
        public double LowBalanceThreshold0 { get; set; }
        public double LowBalanceThreshold1 { get; set; }
        public double LowBalanceThreshold2 { get; set; }
        public double WinPointsOnCollect { get; set; }
        public double QuestSmallReward { get; set; }
        public double QuestMediumReward { get; set; }
        public double QuestLargeReward { get; set; }
        public double ExpMultiplier0 { get; set; }
        public double ExpMultiplier1 { get; set; }
        public double ExpMultiplier2 { get; set; }
        public double ExpMultiplier3 { get; set; }
        public double LowerBand { get; set; }
        public double UpperBand { get; set; }
        public double UpperBandOuter { get; set; }
        public int RocketCardGrant { get; set; }

        /// <summary>
        /// MemberwiseClone gives a fully independent copy only because every property is a number
        /// or an immutable string; a reference-type property added later would be shared between
        /// the original and the copy.
        /// </summary>
        public Level DeepCopy()
        {
            return (Level)MemberwiseClone();
        }
    }

    /// <summary>
    /// Holds a reference to the Level, not a copy of it.
    /// </summary>
    public class LevelWithPercentage
    {
        public Level Level { get; set; }
        public float Percent { get; set; }
    }
}
