// Stand-in for the Unity engine's RenderTexture: a render target that is never drawn into.
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
        }

        public static RenderTexture active { get; set; }

        public bool Create()
        {
            return true;
        }
    }
}
