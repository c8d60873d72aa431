/*
 * Records a link incentive's tenure, days since last play, payer flag, collected flag and link id.
 * DeepCopy copies all five values, which are plain values or a string.
 */
namespace Engine
{
    public class LinkIncentive
    {
        public int DaysTenure { get; set; }
        public int DaysSinceLastPlayed { get; set; }
        public bool PayerStatus { get; set; }

        public bool Collected { get; set; }

        public string LinkId { get; set; }

        public LinkIncentive DeepCopy()
        {
            return new LinkIncentive
            {
                DaysTenure = DaysTenure,
                DaysSinceLastPlayed = DaysSinceLastPlayed,
                PayerStatus = PayerStatus,
                Collected = Collected,
                LinkId = LinkId
            };
        }
    }
}
