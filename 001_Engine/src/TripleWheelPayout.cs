/*
 * One wheel slice with resource, weight, bet multiplier, colour and jackpot type. GetText labels
 * CreditsMultiplier slices with an x suffix, e.g. "3x", and others with the bare multiplier.
 */
namespace Engine
{
	public class TripleWheelPayout : SpinningWheelSlice
	{
		public TripleWheelPayout() { }

		public string Resource { get; set; }
		public double Weight { get; set; }
		public double BetMultiplier { get; set; }
		public string WedgeColor { get; set; }
		public string JackpotType { get; set; }

		public override string GetText()
		{
			if (this.Resource == "CreditsMultiplier")
			{
				return this.BetMultiplier.ToString() + "x";
			}

			return this.BetMultiplier.ToString();
		}
	}
}
