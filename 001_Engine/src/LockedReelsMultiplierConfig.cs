/*
 * Holds a multiplier range; the locked-reels feature indexes entries by winning streak and draws
 * between MultiplierMin and MultiplierMax.
 */
namespace Engine
{
    public class LockedReelsMultiplierConfig
    {
        public LockedReelsMultiplierConfig()
        {
        }

        public int SpinNum
        {
            get;
            set;
        }

        public int MultiplierMin
        {
            get;
            set;
        }

        public int MultiplierMax
        {
            get;
            set;
        }
    }
}
