// Stand-in for the Unity engine's Texture: an image's size; no pixels are kept.
namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }

        public int height { get; protected set; }
    }
}
