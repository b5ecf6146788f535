// Stand-in for the Uzu framework's Math helpers.
using UnityEngine;

namespace Uzu
{
    public static class Math
    {
        public static Vector3 Vector2ToVector3(Vector2 v)
        {
            return new Vector3(v.x, v.y, 0);
        }
    }
}
