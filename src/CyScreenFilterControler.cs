/*
 * Fades a full-screen NGUI panel toward opaque (fade out) or transparent (fade in) over a given
 * time, keeping the panel active while a fade runs. Each public fade method first sets the panel
 * depth: either a fixed low depth for level-only fades, or the depth recorded in Awake. It then
 * calls InitFadeOut or InitFadeIn, which store the range and timing, and Update drives the alpha
 * every frame. A new fade starts from the current alpha, so it can interrupt one in progress
 * without a jump.
 */
using UnityEngine;


public class CyScreenFilterControler : Uzu.BaseBehaviour
{
    //-----------------------------------------------
    // Public methods.
    //-----------------------------------------------

    // Fade out yellowish fade-out screen overlay over level. Level only.
    public void FadeOutLevelOnly(float time, System.Action onCompleteCallback)
    {
        // Depth -10 places the overlay below NGUI panels with a higher depth, so those panels stay
        // visible over it.
        _fadeOutScreen.depth = LEVEL_ONLY_FADE_PANEL_DEPTH;
        InitFadeOut(time, onCompleteCallback);
    }

    // Fade in yellowish fade-out screen overlay over level. Level only.
    public void FadeInLevelOnly(float time)
    {
        _fadeOutScreen.depth = LEVEL_ONLY_FADE_PANEL_DEPTH;
        InitFadeIn(time);
    }

    public void FadeOut(float time, System.Action onCompleteCallback)
    {
        _fadeOutScreen.depth = _fadeOutPanelStartDepth;
        InitFadeOut(time, onCompleteCallback);
    }

    public void FadeIn(float time)
    {
        _fadeOutScreen.depth = _fadeOutPanelStartDepth;
        InitFadeIn(time);
    }

    //-----------------------------------------------
    // Properties.
    //-----------------------------------------------

    public UIPanel FadeOutScreen
    {
        get { return _fadeOutScreen; }
    }

    //-----------------------------------------------
    // Protected/private methods.
    //-----------------------------------------------

    protected override void Awake()
    {
	    base.Awake();

        // Recorded once, so FadeOut and FadeIn can restore the editor-set depth after a level-only
        // fade has lowered it.
        _fadeOutPanelStartDepth = _fadeOutScreen.depth;
    }
    
    private void Update()
    {
        DoFadeOutUpdate();
    }

    //-----------------------------------------------
    // Private methods.
    //-----------------------------------------------

    public bool IsFading()
    {
        // This stays true for one frame after a fade-out callback that starts no new fade, because
        // the panel is only switched off on the following Update.
        return _fadeOutScreen.gameObject.activeSelf;
    }

    private void DoFadeOutUpdate()
    {
        if (!_fadeOutScreen.gameObject.activeSelf)
        {
            return;
        }

        _elapsedTime += Time.deltaTime;

        // _fadeTime is always above zero after either init method, so this division is defined
        // even for a zero-length fade.
        float percent = Mathf.Clamp01(_elapsedTime / _fadeTime);

        // On completion the alpha snaps exactly to the target. A fade-out with a callback keeps
        // the panel active. If that callback starts no new fade, the next Update finds no callback
        // and hides the panel with its alpha still at 1.
        if (_elapsedTime >= _fadeTime)
        {
            _fadeOutScreen.alpha = _fadeTo;

            if (_onCompleteCallback != null)
            {
                // Cleared first: the callback runs once, and may start the next fade itself.
                System.Action onCompleteCallback = _onCompleteCallback;
                _onCompleteCallback = null;
                onCompleteCallback();
            }
            else
            {
                NGUITools.SetActive(_fadeOutScreen.gameObject, false);
            }
        }
        else
        {
            // For example, fading from 0.2 to 1 at 50% gives an alpha of 0.6.
            float alpha = Mathf.Lerp(_fadeFrom, _fadeTo, percent);
            _fadeOutScreen.alpha = alpha;
        }
    }

    private void InitFadeOut(float time, System.Action onCompleteCallback)
    {
        _elapsedTime = 0.0f;
        NGUITools.SetActive(_fadeOutScreen.gameObject, true);
        _fadeFrom = _fadeOutScreen.alpha;
        _fadeTo = 1.0f;
        // The tiny addition keeps _fadeTime above zero, so a time of 0 finishes on the next Update
        // without dividing by zero.
        _fadeTime = time + 0.000001f;
        _onCompleteCallback = onCompleteCallback;
    }

    private void InitFadeIn(float time)
    {
        _elapsedTime = 0.0f;
        NGUITools.SetActive(_fadeOutScreen.gameObject, true);
        _fadeFrom = _fadeOutScreen.alpha;
        _fadeTo = 0.0f;
        _fadeTime = time + 0.000001f;
        // Clearing the callback drops any pending fade-out callback when a fade-in interrupts it.
        _onCompleteCallback = null;
    }

    //-----------------------------------------------
    // Private members.
    //-----------------------------------------------

    private const int LEVEL_ONLY_FADE_PANEL_DEPTH = -10;

    private float _fadeFrom;

    private float _fadeTo;

    private float _fadeTime;
    
    private float _elapsedTime;
    
    private System.Action _onCompleteCallback;

    private int _fadeOutPanelStartDepth;

    //-----------------------------------------------
    // Private editor Members.
    //-----------------------------------------------

    [SerializeField]
    private UIPanel _fadeOutScreen;
}
