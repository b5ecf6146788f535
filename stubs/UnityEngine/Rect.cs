// Stand-in for the Unity engine's Rect: a rectangle on the screen (nothing reads it back, so nothing is kept).
namespace UnityEngine
{
    public struct Rect
    {
        public Rect(float x, float y, float width, float height)
        {
        }
    }
}
