// Stand-in for the Uzu framework's VectorI2: an integer 2D vector (grid cells).
using UnityEngine;

namespace Uzu
{
    public struct VectorI2
    {
        public int x;
        public int y;

        public VectorI2(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        // Truncates toward zero.
        public VectorI2(float x, float y)
        {
            this.x = (int)x;
            this.y = (int)y;
        }

        public static VectorI2 zero
        {
            get { return new VectorI2(0, 0); }
        }

        public static VectorI2 one
        {
            get { return new VectorI2(1, 1); }
        }

        public static int ElementProduct(VectorI2 v)
        {
            return v.x * v.y;
        }

        public static VectorI2 Clamp(VectorI2 value, VectorI2 min, VectorI2 max)
        {
            return new VectorI2(System.Math.Clamp(value.x, min.x, max.x), System.Math.Clamp(value.y, min.y, max.y));
        }

        public static VectorI2 operator -(VectorI2 a, VectorI2 b)
        {
            return new VectorI2(a.x - b.x, a.y - b.y);
        }

        public static Vector2 operator *(VectorI2 a, Vector2 b)
        {
            return new Vector2(a.x * b.x, a.y * b.y);
        }
    }
}
