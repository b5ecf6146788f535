// Stand-in for the Unity engine's Touch: a touch on the screen (there are none).
namespace UnityEngine
{
    public struct Touch
    {
    }
}
