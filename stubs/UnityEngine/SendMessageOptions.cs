// Stand-in for the Unity engine's SendMessageOptions: whether a message without a receiver is an error.
namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver,
    }
}
