using System;
using System.Collections.Generic;

namespace Engine
{
    /// <summary>
    /// The player: the resources held (credits and experience among them), the bet, the level
    /// and the progressive jackpot pots.
    /// </summary>
    public class User
    {
        /// <summary>
        /// One progressive jackpot pot.
        /// </summary>
        public class JackpotData
        {
            public double Value { get; set; }

            /// <summary>
            /// Bonus sessions played since this jackpot was last won.
            /// </summary>
            public int Sessions { get; set; }

            public JackpotData DeepCopy()
            {
                return (JackpotData)MemberwiseClone();
            }
        }

        public User()
        {
            Resources = new Dictionary<string, Resource>();
            Jackpots = new Dictionary<string, Dictionary<string, JackpotData>>();
            Flags = new HashSet<string>();
            BuffManager = new BuffManager();
            Stats = new Stats();
            Tournaments = new TournamentCollection();
            BetMultiplier = 1;
            Level = new Level() { LevelNum = 1 };
        }

        public Dictionary<string, Resource> Resources { get; set; }

        /// <summary>
        /// Pots keyed by machine name, then by jackpot type ("MiniJackpot" and so on).
        /// </summary>
        public Dictionary<string, Dictionary<string, JackpotData>> Jackpots { get; set; }

        public HashSet<string> Flags { get; set; }

        public BuffManager BuffManager { get; set; }

        public Stats Stats { get; set; }

        /// <summary>
        /// The user's tournaments, keyed by tournament name.
        /// </summary>
        public TournamentCollection Tournaments { get; set; }

        /// <summary>
        /// When the daily bonus wheel was last spun; it spins again DailyBonusMinuteDuration
        /// minutes later.
        /// </summary>
        public DateTime LastCollection { get; set; }

        public double DailyBonusMinuteDuration { get; set; }

        public double BetAmount { get; set; }

        public double BetMultiplier { get; set; }

        /// <summary>
        /// The first-time seeds this user has already played.
        /// </summary>
        public List<uint> UsedFTUESeeds { get; set; }

        public Level Level { get; set; }

        public double Credits
        {
            get { return GetResource("Credits").Count; }
            set { GetResource("Credits").Count = value; }
        }

        public double Exp
        {
            get { return GetResource("Exp").Count; }
            set { GetResource("Exp").Count = value; }
        }

        /// <summary>
        /// Returns the held resource itself, so changing its Count changes what the user holds. A
        /// resource the user has never held is added with a count of 0.
        /// </summary>
        public Resource GetResource(string name)
        {
            Resource resource;
            if (!Resources.TryGetValue(name, out resource))
            {
                resource = new Resource() { Name = name, Count = 0 };
                Resources[name] = resource;
            }
            return resource;
        }

        public void SetResource(string name, double count)
        {
            GetResource(name).Count = count;
        }

        /// <summary>
        /// Adds the resource's count to what the user holds; a negative count takes it away.
        /// </summary>
        public void UpdateResource(Resource resource)
        {
            GetResource(resource.Name).Count += resource.Count;
        }

        public void UpdateResources(List<Resource> resources)
        {
            foreach (Resource resource in resources)
            {
                UpdateResource(resource);
            }
        }

        public void SetFlag(string flag)
        {
            Flags.Add(flag);
        }

        public bool HasFlag(string flag)
        {
            return Flags.Contains(flag);
        }

        /// <summary>
        /// The value of a machine's pot, or defaultValue when the user has none.
        /// </summary>
        public double GetJackpot(string machineName, string jackpotType, double defaultValue)
        {
            JackpotData pot = FindJackpot(machineName, jackpotType);
            return pot != null ? pot.Value : defaultValue;
        }

        public int GetJackpotSessions(string machineName, string jackpotType)
        {
            JackpotData pot = FindJackpot(machineName, jackpotType);
            return pot != null ? pot.Sessions : 0;
        }

        public bool HasTournamentForMachine(string tournamentName)
        {
            return Tournaments.Tournaments.ContainsKey(tournamentName);
        }

        public bool HasTournamantStarted(string tournamentName)
        {
            return DateTime.Now >= Tournaments.Tournaments[tournamentName].StartTime;
        }

        public bool HasTournamantExpired(string tournamentName)
        {
            Tournament tournament = Tournaments.Tournaments[tournamentName];
            return DateTime.Now >= tournament.StartTime + tournament.Duration;
        }

        /// <summary>
        /// Adds a spin to the tournament: its bet to the total bet, its win to the score, and a
        /// recording of the score's move at the time into the tournament.
        /// </summary>
        public void RecordSpin(string tournamentName, double bet, double win, bool isBigWin)
        {
            Tournament tournament = Tournaments.Tournaments[tournamentName];
            if (tournament.UserRecording == null)
            {
                tournament.UserRecording = new List<TournamentDataPoint>();
            }

            tournament.UserRecording.Add(new TournamentDataPoint()
            {
                Time = DateTime.Now - tournament.StartTime,
                StartScore = tournament.UserCurrentScore,
                EndScore = tournament.UserCurrentScore + win
            });
            tournament.UserCurrentScore += win;
            tournament.UserTotalBet += bet;
            tournament.UserSpinCount++;
            tournament.HasWonOneSpin |= win > 0;
        }

        private JackpotData FindJackpot(string machineName, string jackpotType)
        {
            Dictionary<string, JackpotData> pots;
            JackpotData pot;
            if (Jackpots.TryGetValue(machineName, out pots) && pots.TryGetValue(jackpotType, out pot))
            {
                return pot;
            }
            return null;
        }
    }
}
