// Stand-in for the Uzu framework's VectorI3: an integer 3D vector (block and chunk indices).
using UnityEngine;

namespace Uzu
{
    public struct VectorI3
    {
        public int x;
        public int y;
        public int z;

        public VectorI3(int x, int y, int z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static VectorI3 zero
        {
            get { return new VectorI3(0, 0, 0); }
        }

        public static VectorI3 operator +(VectorI3 a, VectorI3 b)
        {
            return new VectorI3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static VectorI3 operator -(VectorI3 a, VectorI3 b)
        {
            return new VectorI3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static VectorI3 operator *(VectorI3 a, VectorI3 b)
        {
            return new VectorI3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        public static Vector3 operator *(Vector3 a, VectorI3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }
    }
}
