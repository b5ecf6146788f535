// Stand-in for NGUI's TweenScale: tweens its object's local scale from `from` to `to`.
using UnityEngine;

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;

    public Vector3 to = Vector3.one;

    public Transform cachedTransform
    {
        get { return gameObject.transform; }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        cachedTransform.localScale = from + (to - from) * factor;
    }
}
