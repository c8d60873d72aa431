using System;
using System.Xml.Serialization;

namespace Engine
{
    /// <summary>
    /// Records, per reel, which symbol was stacked before the super strips were applied.
    /// </summary>
    public class SuperStackVisualBuff : Buff
    {
        // Result of the actual spin (i.e. before we set the super symbol strip bands)
        public Symbol StackedSymbol { get; set; }

        // Index of the reel.
        public int ReelIndex { get; set; }

        public SuperStackVisualBuff()
        {
        }
    }
}
