/*
 * A payout whose scatter test compares only the symbol Name with its own.
 */
namespace Engine
{
    public class IndependantScatterPayout : Payout
    {
        public bool ScatterMatch(Symbol symbol)
        {
            return symbol.Name == this.Symbol.Name;
        }
    }
}
