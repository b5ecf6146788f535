// Stand-in for the Unity engine's Texture: an image; neither its size nor its pixels are kept.
namespace UnityEngine
{
    public class Texture : Object
    {
    }
}
