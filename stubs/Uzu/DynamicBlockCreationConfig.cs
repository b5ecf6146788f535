// Stand-in for the Uzu framework's DynamicBlockCreationConfig: one animated block, from start to end values.
using UnityEngine;

namespace Uzu
{
    public struct DynamicBlockCreationConfig
    {
        public Vector3 StartPosition;
        public Vector3 EndPosition;
        public Vector3 StartScale;
        public Vector3 EndScale;
        public Color32 StartColor;
        public Color32 EndColor;
        public float Duration;
    }
}
