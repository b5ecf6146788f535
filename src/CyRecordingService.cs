using UnityEngine;

/// <summary>
/// Class to manage recording service.
/// </summary>
public class CyRecordingService
{
    /// <summary>
    /// Check if recording is supported at all.
    /// </summary>
    public static bool IsRecordingSupported
    {
        get
        {
            return Everyplay.IsSupported() && Everyplay.IsRecordingSupported();
        }
    }

    /// <summary>
    /// Check if facecam recording is supported.
    /// </summary>
    public static bool IsFaceCamSupported
    {
        get
        {
            return Everyplay.FaceCamIsVideoRecordingSupported();
        }
    }

    /// <summary>
    /// Check if recording is in progress.
    /// </summary>
    public static bool IsRecording
    {
        get
        {
            return Everyplay.IsRecording();
        }
    }

    public static void Initialize()
    {
        // Disable the replay recording for single core devices.
        Everyplay.SetDisableSingleCoreDevices( true );
        // Place the facecam preview in the top left corner.
        Everyplay.FaceCamSetPreviewOrigin( Everyplay.FaceCamPreviewOrigin.TopLeft );
    }

    /// <summary>
    /// Register for facecam recording permission result.
    /// </summary>
    /// <param name="callback">The callback to be notified with.</param>
    public static void RegisterFaceCamPermissionCallback( Everyplay.FaceCamRecordingPermissionDelegate callback )
    {
        if (!IsFaceCamSupported)
        {
            return;
        }

        Everyplay.FaceCamRecordingPermission += callback;
    }

    /// <summary>
    /// Unregister from facecam recording permission resut.
    /// </summary>
    /// <param name="callback">The callback to be notified with.</param>
    public static void UnregisterFaceCamPermissionCallback( Everyplay.FaceCamRecordingPermissionDelegate callback )
    {
        if (!IsFaceCamSupported)
        {
            return;
        }

        Everyplay.FaceCamRecordingPermission -= callback;
    }

    public static void RequestFaceCamPermission()
    {
        if (!IsFaceCamSupported)
        {
            return;
        }

        Debug.Log( "Requesting permission..." );
        Everyplay.FaceCamRequestRecordingPermission();
    }

    public static void EnableFaceCam()
    {
        if (!IsFaceCamSupported)
        {
            return;
        }

        Everyplay.FaceCamStartSession();
    }

    public static void DisableFaceCam()
    {
        if (!IsFaceCamSupported)
        {
            return;
        }

        Everyplay.FaceCamStopSession();
    }

    public static bool IsFaceCamEnabled()
    {
        if (!IsFaceCamSupported)
        {
            return false;
        }

        return Everyplay.FaceCamIsSessionRunning();
    }

    public static void StartRecording()
    {
        if (!IsRecordingSupported)
        {
            return;
        }

        Debug.Log( "Start recording..." );
        Everyplay.StartRecording();
    }

    public static void StopRecording()
    {
        if (!IsRecordingSupported)
        {
            return;
        }

        Debug.Log( "Stop recording..." );
        Everyplay.StopRecording();
    }

    /// <summary>
    /// Set metadata.
    /// </summary>
    /// <param name="levelName">The level name.</param>
    /// <param name="score">The score.</param>
    public static void SetMetadata( string levelName, CyTimeScore score )
    {
        // Using snake-cased convention for json key names (instead of camel-cased).
        Everyplay.SetMetadata( "level_name", levelName );

        string scoreString = score.AsString;
        Everyplay.SetMetadata( "best_time", scoreString );
    }

    public static void ShowGameChannel()
    {
        Debug.Log( "Show channel..." );
        Everyplay.ShowWithPath( "/feed/game" );
    }

    public static void ShowLastRecording()
    {
        Debug.Log( "Show recording..." );
        Everyplay.PlayLastRecording();
    }
}
