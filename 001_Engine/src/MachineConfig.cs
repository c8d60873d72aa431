namespace Engine
{
    /// <summary>
    /// What every machine has: its name, the resource it bets, its category and its gates.
    /// </summary>
    public class MachineConfig : BaseConfig
    {
        public const string MACHINE_TYPE_BONUS = "Bonus";
        public const string MACHINE_TYPE_SINGLE_LINE = "SingleLine";
        public const string MACHINE_TYPE_FREE_SPIN = "FreeSpin";

        public string Name { get; set; }
        public string BetResource { get; set; }
        public string MachineCategory { get; set; }
        public int MinLevel { get; set; }
        public double MinBet { get; set; }
    }
}
