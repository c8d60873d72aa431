/*
 * Records a past tournament's place, prize, game and date; MemberwiseClone is a full copy since
 * int, string and DateTime need no deeper copying.
 */
using System;

namespace Engine
{
    public class TournamentStanding
    {
        public TournamentStanding() { }

        public int Place { get; set; }
        public int Prize { get; set; }
        public string Game { get; set; }
        public DateTime Date { get; set; }

        public TournamentStanding DeepCopy()
        {
            return (TournamentStanding)MemberwiseClone();
        }
    }
}
