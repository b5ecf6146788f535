// Stand-in for NGUI's UITweener: the base of the tweens, which run once over `duration` seconds while enabled.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Method
    {
        Linear,
        EaseIn,
        EaseOut,
    }

    public Method method = Method.Linear;

    public float duration = 0.25f;

    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private float _factor;

    // Starts the tween over from its beginning the next time it runs.
    public void Reset()
    {
        _factor = 0f;
    }

    public void Sample(float factor, bool isFinished)
    {
        float f = Mathf.Clamp01(factor);
        switch (method)
        {
            case Method.EaseIn:
                f = f * f;
                break;
            case Method.EaseOut:
                f = 1f - (1f - f) * (1f - f);
                break;
        }
        OnUpdate(f, isFinished);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    private void Update()
    {
        _factor = duration > 0f ? _factor + Time.deltaTime / duration : 1f;
        if (_factor < 1f)
        {
            Sample(_factor, false);
            return;
        }

        _factor = 1f;
        Sample(1f, true);
        // Disabled before the callbacks, so that a callback may start the tween again.
        enabled = false;
        EventDelegate.Execute(onFinished);
    }
}
