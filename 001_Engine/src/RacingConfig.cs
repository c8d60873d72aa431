using System.Collections.Generic;

namespace Engine
{
    /// <summary>
    /// A race run beside a machine's spins: Contenders race to Goal, each moving up to MaxStep a
    /// spin; Prizes are the credits for each finishing place, first place first.
    /// </summary>
    public class RacingConfig
    {
        public int Contenders { get; set; }
        public double Goal { get; set; }
        public double MaxStep { get; set; }
        public List<double> Prizes { get; set; }
    }
}
