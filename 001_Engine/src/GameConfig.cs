using System.Collections.Generic;
using System.Linq;
using Engine.Config;

namespace Engine
{
    /// <summary>
    /// The game-wide settings, filled by the program's start.
    /// </summary>
    public class GameConfig
    {
        private static GameConfig instance;

        public static GameConfig Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameConfig();
                }
                return instance;
            }
        }

        public GameConfig()
        {
            MaxFtueSeedsSpins = -1;
            ProgressiveJackpotConfigs = new Dictionary<string, ProgressiveJackpotConfig>();
            ManagedGameConfig = new ManagedGameConfig();
        }

        /// <summary>
        /// The progressive jackpot each machine plays, by machine name. Machines whose configs
        /// share an Id share its pots, as a free-spins machine shares its machine's.
        /// </summary>
        public Dictionary<string, ProgressiveJackpotConfig> ProgressiveJackpotConfigs { get; set; }

        public ManagedGameConfig ManagedGameConfig { get; set; }

        /// <summary>
        /// Whether a player whose bet is below every valid bet starts on the lowest one.
        /// </summary>
        public bool DefaultToMinBet { get; set; }

        /// <summary>
        /// How many first-day spins play from first-time seeds; -1 keeps the game's own cap.
        /// </summary>
        public int MaxFtueSeedsSpins { get; set; }

        public bool DefaultMinBet()
        {
            return DefaultToMinBet;
        }

        /// <summary>
        /// Scripted results of the lobby wheel for a new player's first attempts.
        /// </summary>
        public List<WheelFTUEConfig> WheelFTUE { get; set; }

        /// <summary>
        /// The experience a user has on a bundle's machine; 0 means the machine is still locked.
        /// </summary>
        public static double GetMachineXP(BundleDescription bundle, User user)
        {
            return user.GetResource(GetMachineXPResourceKey(bundle)).Count;
        }

        public static string GetMachineXPResourceKey(BundleDescription bundle)
        {
            return bundle.Name + "_XP";
        }

        public bool HasProgressiveConfigForMachine(string machineName)
        {
            return GetProgressiveConfigForMachine(machineName) != null;
        }

        public ProgressiveJackpotConfig GetProgressiveConfigForMachine(string machineName)
        {
            ProgressiveJackpotConfig config;
            return ProgressiveJackpotConfigs.TryGetValue(machineName, out config) ? config : null;
        }
    }
}
