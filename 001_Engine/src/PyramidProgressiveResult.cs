/*
 * One weighted pyramid cell: base win, bet-scaling flag and weight.
 */
namespace Engine
{
    public class PyramidProgressiveResult
    {
        public Resource UnscaledWin;
        public bool ScaleResult;
        public float Weight;
        
    }
}
