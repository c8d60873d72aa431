using System;
using System.Linq;
using Engine.Config;

namespace Engine
{
    public class SpinOptions
    {
        public const string RTP_UP_COUNT_KEY = "RTP_up_retry_count";

        public SpinOptions()
        {
        }

        public double LuckFactor;
        public int RetryCount;
        public bool Verbose;
        public bool ManagedMode;
        public bool IgnoreManagedBands;
        public bool SimulationMode;
        public double ExpMultiplier = 1;
        public bool ProgressiveJackpotEnabled;
        public SlotMachine.ManagedMode Mode;
        public LCG PRNG;
        public CrossFeatureStateContainer CFStateContainer;
        public bool FreeSpin;
        public bool UsingFTUESeed;
        public float RTPModifier;
        //how many of our spins had RTP Up applied
        public int RTPUpRetry;
        public int RTPDownRetry;

        /// <summary>
        /// A modifier of exactly zero leaves every field, including earlier retry counts,
        /// unchanged.
        /// </summary>
        public void SetRTPModifier(User user, float rtpModifier = 0.0f)
        {
            if (rtpModifier == 0.0f)
            {
                return;
            }

            RTPModifier = rtpModifier;
            RTPUpRetry = 0;
            RTPDownRetry = 0;
            // Draws a fresh unseeded Random, so this roll does not follow PRNG and cannot be
            // replayed from a seed.
            Random rng = new Random();
            var randomChance = rng.NextDouble();
            // Only the magnitude sets the chance, capped at 100; for example -25 gives a 25%
            // chance of entering the down branch.
            var clampedModifier = Math.Max(Math.Min(Math.Abs(RTPModifier), 100f), 0.0f);
            if (randomChance < (clampedModifier / 100f))
            {
                if (RTPModifier > 0)
                {
                    // The up-retry count is read from the user's stored resource and written back
                    // incremented, so it keeps growing across calls.
                    RTPUpRetry = (int)user.GetResource(RTP_UP_COUNT_KEY).Count;
                    RTPUpRetry++;
                    user.SetResource(RTP_UP_COUNT_KEY, RTPUpRetry);
                }
                else
                {
                    RTPDownRetry = MAX_DOWN_RETRY;
                }
            }
        }

        //Max number of times that we wiil trigger retry system when trying to go up
        public const int MAX_UP_RETRY = 1;
        //Max number of times that we will trigger retry system when trying to go down
        public const int MAX_DOWN_RETRY = 30;
    }
}
