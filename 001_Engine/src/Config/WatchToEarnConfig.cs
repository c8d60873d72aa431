/*
 * Holds reward, cap and cooldown values whose getters are private, so other classes can set these
 * values but only this class can read them.
 */
using System;

namespace Engine.Config
{
    public class WatchToEarnConfig
    {
        public WatchToEarnConfig() { }

        public int Reward { set; private get; }

        public int Cap { set; private get; }

        public TimeSpan Cooldown { set; private get; }
    }
}
