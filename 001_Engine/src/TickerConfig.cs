/*
 * TickerConfig pairs a wheel name with offset and array index lists and a weight; TickerData holds
 * a single name, offset and array index.
 */
using System.Collections.Generic;

namespace Engine
{
	public class TickerConfig
	{
        public string WheelName { get; set; }
		public List<int> TickerIndexOffsets { get; set; }
		public List<int> ArrayIndexes { get; set; }
		public double Weight { get; set; }
		
		public TickerConfig () { }
	}

    public class TickerData
    {
        public string Name { get; set; }
        public int IndexOffset { get; set; }	
		public int ArrayIndex { get; set; }

		public TickerData () { }
    }
}
