// Stand-in for the Everyplay recording plug-in: recording is not supported here; calls print what a device would do.
using System;

public static class Everyplay
{
    public enum FaceCamPreviewOrigin
    {
        TopLeft,
    }

    public delegate void FaceCamRecordingPermissionDelegate(bool granted);

    public static event FaceCamRecordingPermissionDelegate FaceCamRecordingPermission;

    /// <summary>
    /// Fixed false in this stub, unlike the real plug-in, which reports true on the devices it
    /// supports.
    /// </summary>
    public static bool IsSupported()
    {
        return false;
    }

    public static bool IsRecordingSupported()
    {
        return false;
    }

    /// <summary>
    /// Stays false here even after StartRecording, which only prints; on a device it is true while
    /// a recording runs.
    /// </summary>
    public static bool IsRecording()
    {
        return false;
    }

    public static bool FaceCamIsVideoRecordingSupported()
    {
        return false;
    }

    public static bool FaceCamIsSessionRunning()
    {
        return false;
    }

    public static void SetDisableSingleCoreDevices(bool disable)
    {
        Print("SetDisableSingleCoreDevices " + disable, "would skip recording on single-core devices");
    }

    public static void FaceCamSetPreviewOrigin(FaceCamPreviewOrigin origin)
    {
        Print("FaceCamSetPreviewOrigin " + origin, "would place the camera preview there");
    }

    // There is no camera to ask for, so the answer is "not granted".
    public static void FaceCamRequestRecordingPermission()
    {
        Print("FaceCamRequestRecordingPermission", "would ask the user; not granted here");
        if (FaceCamRecordingPermission != null)
        {
            FaceCamRecordingPermission(false);
        }
    }

    public static void FaceCamStartSession()
    {
        Print("FaceCamStartSession", "would start the camera");
    }

    public static void FaceCamStopSession()
    {
        Print("FaceCamStopSession", "would stop the camera");
    }

    public static void StartRecording()
    {
        Print("StartRecording", "would start recording the screen");
    }

    public static void StopRecording()
    {
        Print("StopRecording", "would stop recording the screen");
    }

    public static void PlayLastRecording()
    {
        Print("PlayLastRecording", "would play the last recording");
    }

    public static void SetMetadata(string key, string value)
    {
        Print("SetMetadata " + key + " " + value, "would attach it to the recording");
    }

    public static void ShowWithPath(string path)
    {
        Print("ShowWithPath " + path, "would open that page of the service");
    }

    private static void Print(string call, string deviceAction)
    {
        Console.WriteLine("Everyplay." + call + " (a device " + deviceAction + ")");
    }
}
