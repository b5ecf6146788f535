// Stand-in for the Unity engine's TimeScope: the time span of a leaderboard.
namespace UnityEngine.SocialPlatforms
{
    public enum TimeScope
    {
        AllTime,
    }
}
