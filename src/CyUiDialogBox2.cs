using System;
using UnityEngine;
using Uzu;

/// <summary>
/// 	CyUiDialogBox2
///
/// 	Prefab dialog box containing code to easily setup and utilize dialog boxes.
/// </summary>
public class CyUiDialogBox2 : BaseBehaviour
{
	#region Member Variables

	/// <summary>
	/// 	Label/Buttons for Controls
	/// </summary>
    [SerializeField] private UILabel _bodyLabel;
    [SerializeField] private UILabel _yesLabel;
    [SerializeField] private UILabel _noLabel;

	/// <summary>
	/// 	Used for animation
	/// </summary>
    private TweenScale _tweenScale;
    private TweenAlpha _tweenAlpha;
    private float _targetAlpha;

	/// <summary>
	/// 	isHiding is so we can run animations with proper onFinished handling.
	/// </summary>
    private bool _isHiding;

	/// <summary>
	/// 	Where to point to on close and a string returns back on close
	/// </summary>
    private Action<string> _callback;
    private string _pressedButtonText;

	#endregion

	#region Public Properties

    public bool IsVisible { get { return gameObject.activeSelf; } }
	#endregion

	#region Main Functions

	/// <summary>
	/// 	Main Entry point into this function.  Provide the body and button texts and a callback that receives the pressed button's text.
	/// </summary>
	public void Show(string body, string yes, string no, Action<string> callback)
    {
        gameObject.SetActive(true);

        _bodyLabel.text = body;
        _yesLabel.text = yes;

        if (_noLabel != null)
        {
            _noLabel.text = no;
        }

        _callback = callback;
        _pressedButtonText = string.Empty;

        // A close still under way is dropped, so its end neither hides this dialog nor answers.
        _isHiding = false;
        EventDelegate.Remove(_tweenScale.onFinished, OnCloseAnimationEnd);

        DoOpenAnimation();
    }

	/// <summary>
	/// 	Hides the dialogue and triggers the animation and the stuff to do on a callback
	/// </summary>
    public void Hide()
    {
        if (_isHiding)
        {
            return;
        }

        if (_pressedButtonText != _yesLabel.text)
        {
            ACSoundMgr.PlaySoundClip("UIButtonBackward", false, 0f);
        }

        _isHiding = true;        
        DoCloseAnimation();
    }

	#endregion

	#region Widget Events Handlers

	/// <summary>
	/// 	Handles the button presses of the Yes and No buttons:  
	/// </summary>
    private void OnButtonPress(GameObject go, bool isPressed)
    {
        if (isPressed)
        {
            CyUiUtil.PlayWidgetPressAnimation(go);

            _pressedButtonText = go.GetComponentInChildren<UILabel>().text;
            if (_pressedButtonText == _yesLabel.text)
            {
                ACSoundMgr.PlaySoundClip("UIButtonForward", false, 0f);
            }

            Hide();
        }
    }

	#endregion

	#region Animations

	/// <summary>
	/// 	Resets the scale tween and fade tween to a starting values.
	/// </summary>
    private void DoOpenAnimation()
    {
        _tweenScale.from = new Vector3(0f, 1f, 1f);
        _tweenScale.to = Vector3.one;
        _tweenScale.method = UITweener.Method.EaseOut;
        _tweenScale.Reset();
        _tweenScale.enabled = true;

        _tweenAlpha.from = 0f;
        _tweenAlpha.to = _targetAlpha;
        _tweenAlpha.Reset();
        _tweenAlpha.enabled = true;
    }

	/// <summary>
	/// 	Resets the scale tween and fade tween to starting values, adds the closing animations callback to the 
	/// 	onFinished callback which disables this object.
	/// </summary>
    private void DoCloseAnimation()
    {
        _tweenScale.from = _tweenScale.cachedTransform.localScale;
        _tweenScale.to = new Vector3(0f, 1f, 1f);
        _tweenScale.method = UITweener.Method.EaseIn;
        _tweenScale.Reset();
        _tweenScale.enabled = true;
		EventDelegate.Add(_tweenScale.onFinished, OnCloseAnimationEnd, true);

        _tweenAlpha.from = _tweenAlpha.alpha;
        _tweenAlpha.to = 0;
        _tweenAlpha.Reset();
        _tweenAlpha.enabled = true;
    }

	/// <summary>
	/// 	After the animation finishes, this is the next callback below, setting popup to be disabled.  
	///		The _callback is an Action<> that takes in a string.  This function passes the button pressed and runs
	///		the _callback.
	/// </summary>
    private void OnCloseAnimationEnd()
    {
        gameObject.SetActive(false);
        _isHiding = false;

        if (_callback != null)
        {
            _callback(_pressedButtonText);
        }
    }

	#endregion

	#region Generic UnityEngine Events

    private void Update()
    {
        if(CyUiUtil.CheckSelectButton())
        {
            CyUiNavGroup nav = GetComponent<CyUiNavGroup>();
            if(nav != null && nav.ActiveItem != null)
                OnButtonPress(nav.ActiveItem.gameObject, true);
        }
        if (cInput.GetKeyDown("Back") || cInput.GetKeyDown("Cancel"))
        {
            Hide();
        }
    }

	/// <summary>
	/// 	Get other UI Components, and register the buttons.
	/// </summary>
    protected override void Awake()
    {
        base.Awake();

        _tweenScale = GetComponentInChildren<TweenScale>();
        _tweenAlpha = GetComponentInChildren<TweenAlpha>();
        _targetAlpha = _tweenAlpha.GetComponent<UITexture>().color.a;

        UIEventListener.Get(_yesLabel.cachedTransform.parent.gameObject).onPress = OnButtonPress;
        if (_noLabel != null)
        {
            UIEventListener.Get(_noLabel.cachedTransform.parent.gameObject).onPress = OnButtonPress;
        }
    }

	#endregion
}
