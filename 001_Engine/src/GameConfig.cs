using System.Collections.Generic;
using System.Linq;

namespace Engine
{
    /// <summary>
    /// The game-wide settings, filled by the program's start. A machine's progressive jackpot
    /// config is the one whose Id is the machine's name.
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
            ProgressiveJackpotConfigs = new List<ProgressiveJackpotConfig>();
            ManagedGameConfig = new ManagedGameConfig();
        }

        public List<ProgressiveJackpotConfig> ProgressiveJackpotConfigs { get; set; }

        public ManagedGameConfig ManagedGameConfig { get; set; }

        public bool HasProgressiveConfigForMachine(string machineName)
        {
            return GetProgressiveConfigForMachine(machineName) != null;
        }

        public ProgressiveJackpotConfig GetProgressiveConfigForMachine(string machineName)
        {
            return ProgressiveJackpotConfigs.FirstOrDefault(c => c.Id == machineName);
        }
    }
}
