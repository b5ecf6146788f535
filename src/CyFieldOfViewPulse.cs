/*
 * Pulses the camera's field of view in time with the loaded level's BPM, using the background
 * music's elapsed time as the clock. Initialize sets the range. From then on, each frame with a
 * level loaded moves the FOV between _baseFOV and _baseFOV * _scaleFactor. The pulse peaks when
 * the elapsed time is zero.
 */
using UnityEngine;


public class CyFieldOfViewPulse : Uzu.BaseBehaviour
{
    //-----------------------------------------------
    // Initialize
    //-----------------------------------------------

    public void Initialize(float baseFOV, float scaleFactor, int timeScale)
    {
        _baseFOV = baseFOV;
        _scaleFactor = scaleFactor;
        _timeScale = timeScale;
        // This is the extra FOV at the peak: base 80 with factor 2 gives 80, so the FOV runs from
        // 80 to 160. Until Initialize runs, this stays 0 and the FOV holds at the base value.
        _pulseFOV = _baseFOV * _scaleFactor - _baseFOV;
    }

    //-----------------------------------------------
    // Protected/private methods.
    //-----------------------------------------------

    protected override void Awake()
    {
        base.Awake();

        _cachedCamera = camera;
    }

    private void Update()
    {
        DoUpdate();
    }

    private void DoUpdate()
    {
        CyLevelController levelController = CyMain.LevelController;
        CyAudioController audioManager = CyMain.AudioController;

        if(!levelController.IsLevelLoaded)
        {
            return;
        }

        // Formula: Scalefactor * cos(time), where frequency is 2 PI * (bpm / 60) / timeScale
        float bpm = levelController.CurrentLevelHeader.BPM;
        // At 120 BPM with _timeScale 1, this is 2 cycles per second, one peak per beat. With
        // _timeScale 2 it peaks every second beat.
        float frequency = (bpm / 60) / _timeScale;

        // 6.282*f where f = 1 gives a frequency of 1 time per second.
        float value = 1 + Mathf.Cos(audioManager.BgmElapsedTime * frequency * Mathf.PI * 2);

        // Convert from [0,2] to [0,1]
        value *= 0.5f;

        _cachedCamera.fieldOfView = _baseFOV + _pulseFOV * value;
    }

    private Camera _cachedCamera;

    private float _pulseFOV;

    [SerializeField]
    private float _baseFOV = 80;

    [SerializeField]
    private float _scaleFactor = 2;

    [SerializeField]
    private int _timeScale = 1;
}
