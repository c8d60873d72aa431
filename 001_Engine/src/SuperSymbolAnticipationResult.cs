/*
 * Carries a symbol, a size and a reel index, all settable after construction.
 */
namespace Engine
{
    public class SuperSymbolAnticipationResult
    {
        public Symbol Symbol { get; set; }
        public int Size { get; set; }
        public int ReelIndex { get; set; }

        public SuperSymbolAnticipationResult()
        {
        }
    }
}
