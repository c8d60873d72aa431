using System.Collections.Generic;

namespace Engine
{
	/// <summary>
	/// Carries one spin from GetResult to CalculateWins: picked tickers, a stop per wheel,
	/// resources won, the last jackpot hit and per-wheel prize sums.
	/// </summary>
	public class TripleWheelResult
	{
		public TripleWheelResult() { }

		public List<TickerData> Tickers { get; set; }
		public List<Resource> Resources { get; set; }
		public Dictionary<string, int> Indexes { get; set; }
		public string JackpotType { get; set; }

		public Dictionary<string, double> WheelPrizes { get; set; }
	}
}
