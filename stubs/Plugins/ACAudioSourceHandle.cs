// Stand-in for the sound manager plug-in's handle of a playing clip: what would be playing, and how.
public class ACAudioSourceHandle
{
    internal ACAudioSourceHandle(string clipId, bool loop)
    {
        ClipId = clipId;
        Loop = loop;
        Pitch = 1f;
        IsValid = true;
    }

    public string ClipId { get; private set; }

    public bool Loop { get; private set; }

    // The start position last set with ACSoundMgr.SetSoundSourceTime, in seconds.
    public float Time { get; internal set; }

    public float Pitch { get; internal set; }

    // False once the clip was stopped.
    public bool IsValid { get; internal set; }
}
