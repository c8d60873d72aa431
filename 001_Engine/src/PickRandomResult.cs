/*
 * One weighted prize entry: base win, bet-scaling flag, asset and multiplier.
 */
namespace Engine
{
    public class PickRandomResult
    {
        public Resource UnscaledWin;
        public bool ScaleResult;
        public float Weight;
        public string Asset;
        public int Multiplier;
    }
}
