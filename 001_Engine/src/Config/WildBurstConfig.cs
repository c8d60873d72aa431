/*
 * Plain data for wild bursts: weighted quantity options, weighted grid positions, and a shape
 * described by its size and a grid of cells.
 */
namespace Engine.Config
{
    public class WildBurstOption
    {
        public WildBurstOption() { }

        public int Quantity { get; set; }

        public int Weight { get; set; }
    }
    
    public class WildBurstPositionWeight
    {
        public WildBurstPositionWeight() { }

        public int X { get; set; }

        public int Y { get; set; }

        public int Weight { get; set; }
    }
    
    public class WildBurstShape
    {
        public WildBurstShape() { }
        
        /// <summary>
        /// These setters are internal, so a shape can be filled in only from within the same
        /// assembly, while any code can read its values.
        /// </summary>
        public int Width {get; internal set;}
        public int Height {get; internal set;}
        public bool[,] Grid {get;internal set;}
    }
}
