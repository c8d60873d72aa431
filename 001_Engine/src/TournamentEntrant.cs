/*
 * One opponent entry in a tournament: the player, a list of score data points, the current score
 * and VIP points, with a DeepCopy that rebuilds the nested objects.
 */
using System.Collections.Generic;
using System.Linq;

namespace Engine
{
    public class TournamentEntrant
    {
        public TournamentEntrant() { }

        public TournamentPlayer Player { get; set; }
        public List<TournamentDataPoint> Recording { get; set; }
        public double CurrentScore { get; set; }
        public double VIPPoints { get; set; }

        public TournamentEntrant DeepCopy()
        {
            // Player is copied without a null check, so an entrant needs a Player before DeepCopy
            // is called; a null Recording stays null.
            return new TournamentEntrant
            {
                Player = Player.DeepCopy(),
                Recording = Recording != null ? Recording.Select(d => d.DeepCopy()).ToList() : null,
                CurrentScore = CurrentScore,
                VIPPoints = VIPPoints
            };
        }
    }
}
