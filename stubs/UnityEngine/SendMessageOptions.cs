// Stand-in for the Unity engine's SendMessageOptions: here only that a message may go without a receiver.
namespace UnityEngine
{
    public enum SendMessageOptions
    {
        DontRequireReceiver,
    }
}
