/*
 * Holds a locked-reel respin state: winning streak, turns remaining, and flags for the first
 * respin and the end of the spin.
 */
namespace Engine
{
    using Definitions;

    public class LockedReelResult
    {
        public int WinningStreak { get; set; }
        public int TurnsRemaining { get; set; }
        public bool OnFirstRespin { get; set; }
        public bool OnSpinEnd { get; set; }
    }
}
