// Stand-in for the Unity engine's Renderer: holds the material; nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public Material material { get; set; }
    }
}
