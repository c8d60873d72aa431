/*
 * Adds no members to Winning; it only gives trade results their own type.
 */
namespace Engine
{
	public class TradeResult : Winning
	{
		public TradeResult() { }
	}
}
