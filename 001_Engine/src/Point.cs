/*
 * Integer X/Y coordinate pair stored as a mutable value type.
 */
namespace Engine
{
    public struct Point
    {
        public int X;
        public int Y;

        public Point(int x, int y)
        {
            X = x;
            Y = y;
        }
    }
}
