/*
 * One wheel slice: bet multiplier, base and retrigger weights, and position index.
 */
namespace Engine
{
    public class PreFSWheelResult
    {
        public float BetMultiplier;
        public float Weight;
        public float WeightForRetriggers;
        public int Index;

        public PreFSWheelResult()
        {
        }
    }
}
