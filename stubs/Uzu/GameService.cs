// Stand-in for the Uzu framework's GameService (online leaderboards and achievements): never signed in.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Uzu
{
    public static class GameService
    {
        public static void Authenticate(Action<bool> onAuthentication)
        {
            if (onAuthentication != null)
            {
                onAuthentication(false);
            }
        }

        public static void ShowDefaultAchievementCompletionBanner(bool show)
        {
        }

        public static bool IsUserAuthenticated()
        {
            return false;
        }

        public static void ShowAchievementUI()
        {
            Debug.Log("GameService.ShowAchievementUI (not signed in)");
        }

        public static void ShowLeaderboardUI(string leaderboardId, TimeScope timeScope)
        {
            Debug.Log("GameService.ShowLeaderboardUI " + leaderboardId + " " + timeScope + " (not signed in)");
        }

        public static void ReportScore(long score, string leaderboardId)
        {
            Debug.Log("GameService.ReportScore " + score + " " + leaderboardId + " (not signed in)");
        }

        public static void ReportAchievementProgress(string achievementId, double progress)
        {
            Debug.Log("GameService.ReportAchievementProgress " + achievementId + " " + progress + " (not signed in)");
        }
    }
}
