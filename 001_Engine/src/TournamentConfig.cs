/*
 * Plain settable tournament settings with no logic: an id, a time, a target score scalar, a take,
 * and reward percentages for first, second and third place, top twenty and top fifty.
 */
namespace Engine
{
    public class TournamentConfig
    {
        public TournamentConfig() { }

        public string Id { get; set; }
        public int Time { get; set; }
        public double TargetScoreScalar { get; set; }
        public double Take { get; set; }
        public double PercentRewardFirstPlace { get; set; }
        public double PercentRewardSecondPlace { get; set; }
        public double PercentRewardThirdPlace { get; set; }
        public double PercentRewardTopTwenty { get; set; }
        public double PercentRewardTopFifty { get; set; }
    }
}
