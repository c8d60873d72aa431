/*
 * Groups a user's tournaments by string key with the user's player record, a list of past
 * standings, a played count and a list of integer stats. DeepCopy hands each nested object to its
 * own DeepCopy, so the copy shares no lists or nested objects with the original.
 */
using System.Collections.Generic;
using System.Linq;

namespace Engine
{
    public class TournamentCollection
    {
        public TournamentCollection()
        {
            Tournaments = new Dictionary<string, Tournament>();
            History = new List<TournamentStanding>();
            // Stats starts as five zeros, so a new collection already has slots 0 to 4 to index
            // before anything is recorded.
            Stats = new List<int>() { 0, 0, 0, 0, 0 };
        }

        public Dictionary<string, Tournament> Tournaments { get; set; }
        public TournamentPlayer UserPlayer { get; set; }
        public List<TournamentStanding> History { get; set; }
        public int TournamentsPlayed { get; set; }
        public List<int> Stats { get; set; }

        protected Dictionary<string, Tournament> CopyTournaments(Dictionary<string, Tournament> source)
        {
            if (source == null)
            {
                return null;
            }

            var result = new Dictionary<string, Tournament>();
            foreach (var kvp in source)
            {
                // String keys are reused as they are; only the Tournament values need DeepCopy,
                // since strings cannot be changed.
                result[kvp.Key] = kvp.Value.DeepCopy();
            }

            return result;
        }

        public TournamentCollection DeepCopy()
        {
            // Stats is copied with the List copy constructor, which is a full copy because its
            // items are ints.
            return new TournamentCollection
            {
                Tournaments = CopyTournaments(Tournaments),
                UserPlayer = UserPlayer != null ? UserPlayer.DeepCopy() : null,
                History = History != null ? History.Select(s => s.DeepCopy()).ToList() : null,
                TournamentsPlayed = TournamentsPlayed,
                Stats = Stats != null ? new List<int>(Stats) : null
            };
        }
    }
}
