// Stand-in for the Unity engine's QualitySettings: the vertical sync setting, kept.
namespace UnityEngine
{
    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }
}
