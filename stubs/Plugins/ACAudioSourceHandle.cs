// Stand-in for the sound manager plug-in's handle of a playing clip: what would be playing, and how.
public class ACAudioSourceHandle
{
    internal ACAudioSourceHandle(string clipId)
    {
        ClipId = clipId;
        Pitch = 1f;
        IsValid = true;
    }

    public string ClipId { get; private set; }

    public float Pitch { get; internal set; }

    // False once the clip was stopped.
    public bool IsValid { get; internal set; }
}
