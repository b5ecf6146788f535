// Stand-in for the Unity engine's GUIStyle: a style for immediate-mode GUI (only held, never used).
namespace UnityEngine
{
    public class GUIStyle
    {
    }
}
