/*
 * Fades a label's alpha from _startAlpha to zero with its TweenAlpha. The fade restarts on Awake,
 * on every enable and at each level start. The level-start event is subscribed only while the
 * component is enabled and CyMain exists.
 */
using Uzu;
using UnityEngine;


[RequireComponent(typeof(TweenAlpha))]
public class CyFadingLabel : BaseBehaviour
{
    private TweenAlpha _tweenAlpha;

    [SerializeField]
    private float _startAlpha = 1;

    protected override void Awake()
    {
        base.Awake();

        _tweenAlpha = GetComponent<TweenAlpha>();

        Reset();
    }

    private void OnEnable()
    {
        if(CyMain.Instance != null)
        {
            CyMain.LevelController.OnLevelStart += OnLevelStart;
        }

        Reset();
    }

    private void OnDisable()
    {
        if (CyMain.Instance != null)
        {
            CyMain.LevelController.OnLevelStart -= OnLevelStart;
        }
    }

    private void OnLevelStart(CyLevelEvent.LevelStartContext c)
    {
        Reset();
    }

    private void Reset()
    {
        _tweenAlpha.from = _startAlpha;
        _tweenAlpha.to = 0;
        _tweenAlpha.Reset();
        // Sampling at factor 0 applies the start alpha at once, so no frame shows the previous
        // fade's value.
        _tweenAlpha.Sample(0, false);
        _tweenAlpha.enabled = true;
    }
}
