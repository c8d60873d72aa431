/*
 * A time with a start and end score; MemberwiseClone is a full copy because all three properties
 * are value types.
 */
using System;

namespace Engine
{
    public class TournamentDataPoint
    {
        public TournamentDataPoint() { }

        public TimeSpan Time { get; set; }
        public double StartScore { get; set; }
        public double EndScore { get; set; }

        public TournamentDataPoint DeepCopy()
        {
            return (TournamentDataPoint)MemberwiseClone();
        }
    }
}
