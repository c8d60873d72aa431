/*
 * Plain data for one level: a level number plus arrays of required XP and of level-up credit,
 * level-up spin and daily bonus rewards.
 */
namespace Engine.Config
{
    public class MachineLevel
    {
        public MachineLevel() { }

        public int Level { get; set; }

        public double[] RequiredXP { get; set; }

        public double[] LevelUpCreditReward { get; set; }

        public double[] LevelUpSpinReward { get; set; }

        public double[] DailyBonusCreditReward { get; set; }
    }
}
