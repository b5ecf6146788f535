using UnityEngine;
using Uzu;

/// <summary>
/// A simple class to handle prefs.
/// </summary>
public class CyPrefs
{
    const string ID_PLAYER_CUSTOM_MODEL_INDEX = "ID_PLAYER_CUSTOM_MODEL_INDEX";

    /// <summary>
    /// Old app startup counter; removed on startup.
    /// </summary>
    /// <!--dont_localise-->
    const string ID_APP_STARTUP_COUNT = "APP_STARTUP_COUNT";

    /// <summary>
    /// A counter that keeps track how many times the game has been loaded.
    /// This includes creating view/model.
    /// </summary>
    /// <!--dont_localise-->
    const string ID_APP_STARTUP_WITH_EDITOR = "ID_APP_STARTUP_WITH_EDITOR";

    /// <summary>
    /// Indicate whether sound/music is enabled.
    /// </summary>
    /// <!--dont_localise-->
    const string ID_IS_SOUND_ENABLED = "IS_SOUND_ENABLED";

    /// <summary>
    /// Indicate whether input is inverted.
    /// </summary>
    /// <!--dont_localise-->
    const string ID_IS_INPUT_INVERTED = "IS_INPUT_INVERTED";

    /// <summary>
    /// Indicate whether replay recording is enabled.
    /// </summary>
    /// <!--dont_localise-->
    const string ID_IS_RECORD_REPLAY_ENABLED = "IS_RECORD_REPLAY_ENABLED";

    /// <summary>
    /// Indicate whether facecam recording is enabled.
    /// </summary>
    /// <!--dont_localise-->
    const string ID_IS_RECORD_FACECAM_ENABLED = "ID_IS_RECORD_FACECAM_ENABLED";

    /// <summary>
    /// Indicate whether god mode is enabled.
    /// </summary>
    /// <!--dont_localise-->
    const string ID_DEBUG_IS_GOD_MODE_ENABLED = "DEBUG_IS_GOD_MODE_ENABLED";

    /// <summary>
    /// Indicate whether FPS is enabled.
    /// </summary>
    /// <!--dont_localise-->
    const string ID_DEBUG_IS_FPS_ENABLED = "DEBUG_IS_FPS_ENABLED";

    /// <summary>
    /// Indicate whether perf view is enabled.
    /// </summary>
    /// <!--dont_localise-->
    const string ID_DEBUG_IS_PERF_VIEW_ENABLED = "DEBUG_IS_PERF_VIEW_ENABLED";

    /// <summary>
    /// Default best time of a level.
    /// </summary>
    const int DEFAULT_BEST_TIME = 0;

    public CyPrefs()
    {
        DeleteOldKeys();
    }

    /// <summary>
    /// Increment the app startup count.
    /// </summary>
    /// <returns>Returns the updated app startup count</returns>
    public int IncrementAppStartupCount()
    {
        int value = Prefs.GetInt( ID_APP_STARTUP_WITH_EDITOR, 0 );
        if (value == int.MaxValue)
        {
            return value;
        }

        int newValue = value + 1;
        Prefs.SetInt( ID_APP_STARTUP_WITH_EDITOR, newValue );

        Save();

        return newValue;
    }

    public int GetAppStartupCount()
    {
        return Prefs.GetInt( ID_APP_STARTUP_WITH_EDITOR, 0 );
    }

    /// <summary>
    /// DEBUG method.
    /// </summary>
    public void DEBUG_ResetAppStartupCount()
    {
        if (Prefs.HasKey( ID_APP_STARTUP_WITH_EDITOR ))
        {
            Prefs.DeleteKey( ID_APP_STARTUP_WITH_EDITOR );
        }
    }

    public bool IsSoundEnabled()
    {
        return Prefs.GetBool( ID_IS_SOUND_ENABLED, true );
    }

    public void SetSoundEnabled( bool enable )
    {
        Prefs.SetBool( ID_IS_SOUND_ENABLED, enable );
    }

    public bool IsInputInverted()
    {
        return Prefs.GetBool( ID_IS_INPUT_INVERTED, false );
    }

    public void SetInputInverted( bool isInverted )
    {
        Prefs.SetBool( ID_IS_INPUT_INVERTED, isInverted );
    }

    /// <summary>
    /// Is replay recording enabled.
    /// It's not sufficient to just know recording is enabled.
    /// E.g. a user can then goes into settings to disable 
    /// recording, where presumably they'd still play the game.
    /// </summary>
    public bool IsRecordReplayEnabled()
    {
        return Prefs.GetBool( ID_IS_RECORD_REPLAY_ENABLED, false );
    }

    /// <summary>
    /// Enable/Disable replay recording.
    /// </summary>
    public void SetRecordReplayEnabled( bool enable )
    {
        Prefs.SetBool( ID_IS_RECORD_REPLAY_ENABLED, enable );
    }

    /// <summary>
    /// Is facecam recording enabled.
    /// Default is false.
    /// </summary>
    public bool IsRecordFaceCamEnabled()
    {
        return Prefs.GetBool( ID_IS_RECORD_FACECAM_ENABLED, false );
    }

    /// <summary>
    /// Enable/Disable facecam recording.
    /// </summary>
    public void SetRecordFaceCamEnabled( bool enable )
    {
        Prefs.SetBool( ID_IS_RECORD_FACECAM_ENABLED, enable );
    }

    public CyTimeScore GetLevelBestTime( string levelId )
    {
        string prefId = LevelIdToPrefId( levelId );
        int timeValue = Prefs.GetInt( prefId, DEFAULT_BEST_TIME );

        return new CyTimeScore( timeValue );
    }

    public void SetLevelBestTime( string levelId, CyTimeScore val )
    {
        string prefId = LevelIdToPrefId( levelId );
        Prefs.SetInt( prefId, val.AsInt );
    }

    public void ResetLevelBestTime( string levelId )
    {
        string prefId = LevelIdToPrefId( levelId );
        if (Prefs.HasKey( prefId ))
        {
            Prefs.DeleteKey( prefId );
        }
    }

    public int GetCustomPlayerModelIndex()
    {
        return Prefs.GetInt( ID_PLAYER_CUSTOM_MODEL_INDEX, -1 );
    }

    public void SetCustomPlayerModelIndex( int index )
    {
        Prefs.SetInt( ID_PLAYER_CUSTOM_MODEL_INDEX, index );
    }

    /// <summary>
    /// DEBUG method.
    /// </summary>
    public void DeleteDebugPrefs()
    {
        string[] kDebugKeys = new string[]
        {
            ID_DEBUG_IS_GOD_MODE_ENABLED,
            ID_DEBUG_IS_FPS_ENABLED,
            ID_DEBUG_IS_PERF_VIEW_ENABLED,
        };
        foreach (var key in kDebugKeys)
        {
            if (Prefs.HasKey( key ))
            {
                Prefs.DeleteKey( key );
            }
        }
    }

    /// <summary>
    /// DEBUG method.
    /// </summary>
    public bool DEBUG_IsGodModeEnabled()
    {
        return Prefs.GetBool( ID_DEBUG_IS_GOD_MODE_ENABLED, false );
    }

    /// <summary>
    /// DEBUG method.
    /// </summary>
    public void DEBUG_SetGodModeEnabled( bool enable )
    {
        Prefs.SetBool( ID_DEBUG_IS_GOD_MODE_ENABLED, enable );
    }

    /// <summary>
    /// DEBUG method.
    /// </summary>
    public bool DEBUG_IsFpsEnabled()
    {
        return Prefs.GetBool( ID_DEBUG_IS_FPS_ENABLED, false );
    }

    /// <summary>
    /// DEBUG method.
    /// </summary>
    public void DEBUG_SetFpsEnabled( bool enable )
    {
        Prefs.SetBool( ID_DEBUG_IS_FPS_ENABLED, enable );
    }

    /// <summary>
    /// DEBUG method.
    /// </summary>
    public bool DEBUG_IsPerfViewEnabled()
    {
        return Prefs.GetBool( ID_DEBUG_IS_PERF_VIEW_ENABLED, false );
    }

    /// <summary>
    /// DEBUG method.
    /// </summary>
    public void DEBUG_SetPerfViewEnabled( bool enable )
    {
        Prefs.SetBool( ID_DEBUG_IS_PERF_VIEW_ENABLED, enable );
    }

    public void Save()
    {
        Prefs.Save();
    }
    
    /// <summary>
    /// Clean up any unsuded ids.
    /// </summary>
    private void DeleteOldKeys()
    {  
        if (Prefs.HasKey( ID_APP_STARTUP_COUNT ))
        {
            Prefs.DeleteKey( ID_APP_STARTUP_COUNT );
        }
    }  

    private string LevelIdToPrefId( string levelId )
    {
        return "BEST_TIME_" + levelId;
    }
    
    private int GetPreviousLevelIndex( string levelId )
    {
        for (int i = 1; i < CyLevels.SELECTABLE_LEVELS.Length; ++i)
        {
            CyLevelDesc levelDesc = CyLevels.SELECTABLE_LEVELS[i];
            if (levelId == levelDesc.Id)
            {
                return i - 1;
            }
        }
        // Fallback.
        return CyLevels.SELECTABLE_LEVELS.Length;
    }
}
