// Stand-in for the sound manager plug-in: clips played by id, as handles with pitch; there is no sound device.
using System.Collections.Generic;

public static class ACSoundMgr
{
    private static readonly List<ACAudioSourceHandle> _loops = new List<ACAudioSourceHandle>();

    public static bool IsMute { get; set; }

    // The last looping clip (the music) still playing, or null.
    public static ACAudioSourceHandle CurrentMusic
    {
        get { return _loops.Count > 0 ? _loops[_loops.Count - 1] : null; }
    }

    public static ACAudioSourceHandle PlaySoundClip(string clipId, bool loop = false, float fadeTime = 0f)
    {
        ACAudioSourceHandle handle = new ACAudioSourceHandle(clipId);
        if (loop)
        {
            _loops.Add(handle);
        }
        return handle;
    }

    public static void StopSoundSource(ACAudioSourceHandle handle, float fadeTime)
    {
        handle.IsValid = false;
        _loops.Remove(handle);
    }

    public static void SetSoundSourceTime(ACAudioSourceHandle handle, float time)
    {
    }

    public static void SetSoundSourcePitch(ACAudioSourceHandle handle, float pitch)
    {
        handle.Pitch = pitch;
    }

    public static float GetSoundSourcePitch(ACAudioSourceHandle handle)
    {
        return handle.Pitch;
    }

    public static void SetSoundCategoryVolume(int category, float volume)
    {
    }

    // Not the plug-in's: forgets the music and the mute, so that another start in this process begins as a new one.
    public static void Reset()
    {
        _loops.Clear();
        IsMute = false;
    }
}
