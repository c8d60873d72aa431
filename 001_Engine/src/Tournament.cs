/*
 * Holds one tournament's state for the user: timing, opponents with their score recordings, the
 * user's own recording, score, total bet, spin count and reward pools. DeepCopy builds a copy
 * whose lists and list items are new objects, so a caller can change the copy without touching the
 * source.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Engine
{
    public class Tournament
    {
        public Tournament()
        {
        }

        public DateTime StartTime { get; set; }
        public TimeSpan Duration { get; set; }
        public List<TournamentEntrant> Opponents { get; set; }
        public List<TournamentDataPoint> UserRecording { get; set; }
        public double UserCurrentScore { get; set; }
        public int UserLevelAtTournamentStart { get; set; }
        public double CurrentRewardPool { get; set; }
        public double TotalRewardPool { get; set; }
        public double UserTotalBet { get; set; }
        public bool HasWonOneSpin { get; set; }
        public int UserSpinCount { get; set; }

        public Tournament DeepCopy()
        {
            // Value-typed properties are copied directly; both lists are rebuilt item by item
            // through each element's DeepCopy, and a null list stays null rather than becoming
            // empty.
            return new Tournament
            {
                StartTime = StartTime,
                Duration = Duration,
                Opponents = Opponents != null ? Opponents.Select(e => e.DeepCopy()).ToList() : null,
                UserRecording = UserRecording != null ? UserRecording.Select(d => d.DeepCopy()).ToList() : null,
                UserCurrentScore = UserCurrentScore,
                UserLevelAtTournamentStart = UserLevelAtTournamentStart,
                CurrentRewardPool = CurrentRewardPool,
                TotalRewardPool = TotalRewardPool,
                UserTotalBet = UserTotalBet,
                HasWonOneSpin = HasWonOneSpin,
                UserSpinCount = UserSpinCount
            };
        }
    }
}
