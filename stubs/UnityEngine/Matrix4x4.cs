// Stand-in for the Unity engine's Matrix4x4: a 4 x 4 transform matrix (mRowColumn), of which only the three rows of an affine transform are kept.
namespace UnityEngine
{
    public struct Matrix4x4
    {
        public float m00, m01, m02, m03;
        public float m10, m11, m12, m13;
        public float m20, m21, m22, m23;

        public Vector3 MultiplyPoint3x4(Vector3 p)
        {
            return new Vector3(
                m00 * p.x + m01 * p.y + m02 * p.z + m03,
                m10 * p.x + m11 * p.y + m12 * p.z + m13,
                m20 * p.x + m21 * p.y + m22 * p.z + m23);
        }

        // The affine matrix with these columns and this translation.
        internal static Matrix4x4 Affine(Vector3 c0, Vector3 c1, Vector3 c2, Vector3 t)
        {
            return new Matrix4x4
            {
                m00 = c0.x, m01 = c1.x, m02 = c2.x, m03 = t.x,
                m10 = c0.y, m11 = c1.y, m12 = c2.y, m13 = t.y,
                m20 = c0.z, m21 = c1.z, m22 = c2.z, m23 = t.z,
            };
        }
    }
}
