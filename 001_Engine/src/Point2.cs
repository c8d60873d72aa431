/*
 * Float coordinate pair that doubles as its own equality comparer, treating two points as equal
 * when both coordinates match.
 */
using System.Collections.Generic;

namespace Engine
{
    public class Point2 : IEqualityComparer<Point2>
    {
        public Point2()
        {
        }

        public Point2(float newX, float newY)
        {
            x = newX;
            y = newY;
        }

        public float x
        {
            get;
            set;
        }

        public float y
        {
            get;
            set;
        }

        public bool Equals(Point2 a, Point2 b)
        {
            return a.x == b.x && a.y == b.y;
        }

        public int GetHashCode(Point2 obj)
        {
            return obj.GetHashCode();
        }

        public override int GetHashCode()
        {
            // Hashes the text form of both coordinates, e.g. (3, 4) hashes the string "3_4".
            return (x.ToString() + "_" + y.ToString()).GetHashCode();
        }
    }
}
