/*
 * Adds no members to Winning; it only gives trade sources their own type.
 */
namespace Engine
{
	public class TradeSource : Winning
	{
		public TradeSource() { }
	}
}
