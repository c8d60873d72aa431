/*
 * A buff that locks a reel position for some turns. The full constructor starts TurnsRemaining
 * equal to TotalTurns, and the empty one leaves every value at zero or false.
 */
namespace Engine
{
    using Definitions;

    public class LockedReelBuff : Buff
    {
        public LockedReelBuff()
        {
        }

        public LockedReelBuff(int reelIndex, int reelPosition, int totalTurns)
        {
            this.ReelIndex = reelIndex;
            this.ReelPosition = reelPosition;
            this.TotalTurns = totalTurns;
            this.TurnsRemaining = totalTurns;
        }
        public int ReelIndex { get; set; }
        public int ReelPosition { get; set; }
        public int TotalTurns { get; set; }
        public int TurnsRemaining { get; set; }
        public bool IsForcedLocked { get; set; }
    }
}
