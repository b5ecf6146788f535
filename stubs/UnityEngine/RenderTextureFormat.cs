// Stand-in for the Unity engine's RenderTextureFormat: the pixel format of a render target.
namespace UnityEngine
{
    public enum RenderTextureFormat
    {
        ARGB32 = 0,
    }
}
