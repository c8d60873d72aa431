namespace Engine
{
    using Definitions;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Controls when reels lock, which reels lock, and how the sequence ends.
    /// </summary>
    public class LockedReelsConfig
    {
        public LockedReelsConfig() { }

        /// <summary>
        /// Array of symbols that will trigger this locked reel configuration for trigger types that contain symbols
        /// </summary>
        public string[] TriggerSymbolNames { get; set; }
        public string Type { get; set; }
        public int Count { get; set; }
        public bool IsFree { get; set; }
        /// <summary>
        /// List of reel indexes to lock
        /// </summary>
        public List<int> ReelsToLock { get; set; }


        /// <summary>
        /// EndConditionMeta can refine how this condition applies.
        /// </summary>
        public string EndCondition { get; set; }

        /// <summary>
        /// Minimum range in which the locked reel will trigger
        /// </summary>
        public int SpinMin { get; set; }

        /// <summary>
        /// Maximum range in which the locked reel will trigger
        /// </summary>
        public int SpinMax { get; set; }

        /// <summary>
        /// Should Multipliers multiply during this Free Spins gamble (Locked reels)?
        /// </summary>
        public bool MultiplierConfigEnabled { get; set; }

        /// <summary>
        /// This field can be used better define how the end condition should be applied
        /// </summary>
        public string EndConditionMeta { get; set; }

        /// <summary>
        /// A number (float) representing the delay between each respin.
        /// </summary>
        public float SpinDelay { get; set; }

        /// <summary>
        /// Should the big win presentation occur during the Free Spins gamble? 
        /// </summary>
        public bool BigWinEnabled { get; set; }
    }
}
