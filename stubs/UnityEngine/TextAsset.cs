// Stand-in for the Unity engine's TextAsset: the bytes of a resource file.
namespace UnityEngine
{
    public class TextAsset : Object
    {
        internal TextAsset(string name, byte[] bytes)
        {
            this.name = name;
            this.bytes = bytes;
        }

        public byte[] bytes { get; }
    }
}
