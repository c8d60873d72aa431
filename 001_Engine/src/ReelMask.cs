using System.Collections.Generic;

namespace Engine
{
    /// <summary>
    /// One reel of a mask: a flag for each visible row.
    /// </summary>
    public class ReelMask : List<bool>
    {
        public ReelMask(bool[] vector) : base(vector)
        {
        }
    }
}
