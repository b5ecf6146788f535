/*
 * Thin wrapper over the Uzu GameService that turns level ids into leaderboard and achievement ids
 * and reports scores.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Uzu;

public class CyGameService
{
    public CyGameService()
    {

    }

    public void Authenticate( Action<bool> onAuthentication )
    {
        GameService.Authenticate( onAuthentication );
        GameService.ShowDefaultAchievementCompletionBanner( true );
    }
    
    public bool IsAvailable()
    {
        return GameService.IsUserAuthenticated();
    }

    public void ShowAchievements()
    {
        GameService.ShowAchievementUI();
    }

    public void ShowLeaderboard( string levelId )
    {
        GameService.ShowLeaderboardUI( LevelIdToLeaderboardId( levelId ), TimeScope.AllTime );
    }

    public void ReportScore( string levelId, CyTimeScore score )
    {
        // The leaderboard id is the level id with a prefix. For example, level "LEVEL_2" posts to
        // "BEAT_DRIFT_LEVEL_2", and a cleared run also unlocks "BEAT_DRIFT_LEVEL_2_CLEAR".
        GameService.ReportScore( score.AsInt, LevelIdToLeaderboardId( levelId ) );

        if (score.DidClearLevel)
        {
            string achievementId = "BEAT_DRIFT_" + levelId + "_CLEAR";
            UnlockAchievement( achievementId );
        }
    }

    public void UnlockAchievement( string achievementId )
    {
        // Always reports a progress value of 100, with no partial values.
        GameService.ReportAchievementProgress( achievementId, 100.0f );
    }

    private static string LevelIdToLeaderboardId( string levelId )
    {
        return "BEAT_DRIFT_" + levelId;
    }
}
