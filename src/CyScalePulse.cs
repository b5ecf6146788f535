/*
 * Scales its transform in a cosine pulse synced to the level's BPM times the controller's
 * BpmScaleFactor, using elapsed music time as the clock. Awake records the starting scale and the
 * size of the pulse. Each enable and each frame then set the scale, skipping while the FRAME pause
 * flag is set or no level is loaded.
 */
using UnityEngine;


public class CyScalePulse : Uzu.BaseBehaviour
{
    //-----------------------------------------------
    // Protected/private methods.
    //-----------------------------------------------

    protected override void Awake()
    {
        base.Awake();

        _initialScale = CachedXform.localScale;
        // This is the extra scale at the pulse peak: an initial (1,1,1) with factor (2,2,2) gives
        // (1,1,1), so each axis runs from 1 to 2.
        _pulseScale = Vector3.Scale(_initialScale, _scaleFactor) - _initialScale;
    }

    private void OnEnable()
    {
        // Updating on enable sets the scale at once when the object becomes active, rather than
        // waiting for the next Update.
        DoUpdate();
    }

    private void Update()
    {
        DoUpdate();
    }

    private void DoUpdate()
    {
        if (CyMain.IsPaused(CyPauseFlag.FRAME))
        {
            return;
        }

        CyLevelController levelController = CyMain.LevelController;
        CyAudioController audioManager = CyMain.AudioController;

        if (!levelController.IsLevelLoaded)
        {
            return;
        }

        // Formula: Scalefactor * cos(time), where frequency is 2 PI * (bpm / 60) / timeScale
        float bpm = levelController.CurrentLevelHeader.BPM;
        // BpmScaleFactor multiplies the tempo. For example, 120 BPM with factor 0.5 and _timeScale
        // 1 gives one pulse per second.
        float frequency = (bpm * levelController.BpmScaleFactor / 60) / _timeScale;

        // 6.282*f where f = 1 gives a frequency of 1 time per second.
        float value = 1 + Mathf.Cos(audioManager.BgmElapsedTime * frequency * Mathf.PI * 2);

        // Convert from [0,2] to [0,1]
        value *= 0.5f;

        CachedXform.localScale = _initialScale + _pulseScale * value;
    }

    private Vector3 _initialScale;

    private Vector3 _pulseScale;

    [SerializeField]
    private Vector3 _scaleFactor = new Vector3(2, 2, 2);

    [SerializeField]
    private int _timeScale = 1;
}
