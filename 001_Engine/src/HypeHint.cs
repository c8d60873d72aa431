namespace Engine
{
    using Definitions;
    using System.Collections.Generic;
    /// <summary>
    /// Holds the odds of each hype type, plus the near hit and payout it relates to.
    /// </summary>
    public class HypeHint
    {
        ///<summary> keys are HypeType enums, values are the chance for that type (keys) as a double/percentage </summary>
        public Dictionary<HypeType, double> ChanceMap { get; set; }
        public NearHitHint NearHit { get; set; }
        public Payout Payout { get; set; }
    }
}
