using System;
using UnityEngine;
using Uzu;

/// <summary>
/// Helpers shared by the menu panels: the select, back and cancel keys, the dialogs, the icons and
/// the progress label.
/// </summary>
public static class CyUiUtil
{
    /// <summary>
    /// The cInput action that presses the selected widget; CyMain binds it.
    /// </summary>
    public const string SELECT_ACTION = "Select";

    /// <summary>
    /// The yes button text of the rate prompt; CyUiPanelMain's OnRateDialogClose checks for it.
    /// </summary>
    public const string RATE_BUTTON_TEXT = "RATE US !";

    private const string OK_BUTTON_TEXT = "OK";
    private const string CANCEL_BUTTON_TEXT = "CANCEL";

    private const string RATING_URL = "https://store.example.com/apps/rate";

    private const string ROTATION_LEFT_SPRITE = "icon_rotate_left";
    private const string ROTATION_RIGHT_SPRITE = "icon_rotate_right";

    private const float DISABLED_ALPHA = 0.3f;

    private const float PRESS_SCALE = 1.15f;
    private const float PRESS_ANIMATION_TIME = 0.15f;
    private const float ROTATION_ICON_SCALE = 1.5f;
    private const float ROTATION_ICON_ANIMATION_TIME = 0.2f;

    // ------------------------------------------------------------------------
    // Keys. Edge-triggered, and deliberately blind to the INPUT pause: the menus
    // run with INPUT paused.
    // ------------------------------------------------------------------------
    public static bool CheckSelectButton()
    {
        return cInput.GetKeyDown(SELECT_ACTION);
    }

    public static bool CheckBackButton()
    {
        return cInput.GetKeyDown("Back");
    }

    public static bool CheckCancelButton()
    {
        return cInput.GetKeyDown("Cancel");
    }

    /// <summary>
    /// The widget of the group's selected item, or null without a group or a selection.
    /// </summary>
    public static UiWidget GetSelectedWidget(CyUiNavGroup group)
    {
        if (group == null || group.ActiveItem == null)
        {
            return null;
        }

        return group.ActiveItem.GetComponent<UiWidget>();
    }

    // ------------------------------------------------------------------------
    // Animations.
    // ------------------------------------------------------------------------
    public static void PlayWidgetPressAnimation(UiWidget widget)
    {
        PlayWidgetPressAnimation(widget.gameObject);
    }

    /// <summary>
    /// A short scale punch that settles back at unit scale, where widgets rest.
    /// </summary>
    public static void PlayWidgetPressAnimation(GameObject go)
    {
        Vector3 from = Vector3.one * PRESS_SCALE;
        TweenScale tween = PlayScaleTween(go, from, Vector3.one, PRESS_ANIMATION_TIME);
        tween.method = UITweener.Method.EaseOut;
    }

    /// <summary>
    /// Grows the icon for its side, showing the turn that side's control now gives; onFinished may
    /// be null.
    /// </summary>
    public static void RotationIconScaleUp(UISprite icon, bool isLeft,
        EventDelegate.Callback onFinished)
    {
        icon.spriteName = GetRotationSpriteName(isLeft, CyMain.Prefs.IsInputInverted());

        TweenScale tween = PlayScaleTween(icon.gameObject, icon.cachedTransform.localScale,
            Vector3.one * ROTATION_ICON_SCALE, ROTATION_ICON_ANIMATION_TIME);
        if (onFinished != null)
        {
            EventDelegate.Add(tween.onFinished, onFinished, true);
        }
    }

    public static void RotationIconScaleDown(UISprite icon)
    {
        PlayScaleTween(icon.gameObject, icon.cachedTransform.localScale, Vector3.one,
            ROTATION_ICON_ANIMATION_TIME);
    }

    private static TweenScale PlayScaleTween(GameObject go, Vector3 from, Vector3 to, float duration)
    {
        TweenScale tween = go.GetComponent<TweenScale>();
        if (tween == null)
        {
            tween = go.AddComponent<TweenScale>();
        }

        tween.from = from;
        tween.to = to;
        tween.duration = duration;
        tween.Reset();
        tween.enabled = true;
        return tween;
    }

    // ------------------------------------------------------------------------
    // Dialogs. onClose receives the text of the pressed button, or "" when the
    // dialog is closed with back or cancel.
    // ------------------------------------------------------------------------
    public static void ShowSingleButtonDialog(CyUiDialogBox2 dialog, string body, Action onOpen,
        Action<string> onClose)
    {
        ShowDialog(dialog, body, OK_BUTTON_TEXT, string.Empty, onOpen, onClose);
    }

    public static void ShowConfirmFacebookPostDialog(CyUiDialogBox2 dialog, Action onOpen,
        Action<string> onClose)
    {
        ShowDialog(dialog, "POST YOUR BEST TIME\nON [3d9cca]FACEBOOK[-]?", OK_BUTTON_TEXT, CANCEL_BUTTON_TEXT,
            onOpen, onClose);
    }

    public static void ShowConfirmTwitterPostDialog(CyUiDialogBox2 dialog, Action onOpen,
        Action<string> onClose)
    {
        ShowDialog(dialog, "POST YOUR BEST TIME\nON [3d9cca]TWITTER[-]?", OK_BUTTON_TEXT, CANCEL_BUTTON_TEXT,
            onOpen, onClose);
    }

    public static void ShowSocialPostFailedDialog(CyUiDialogBox2 dialog, Action onOpen,
        Action<string> onClose)
    {
        ShowSingleButtonDialog(dialog, "UNABLE TO POST.\nPLEASE TRY AGAIN LATER.", onOpen, onClose);
    }

    public static void ShowQuitAppDialog(CyUiDialogBox2 dialog, Action onOpen, Action<string> onClose)
    {
        ShowDialog(dialog, "DO YOU WANT TO\nQUIT THE GAME?", "YES", "NO", onOpen, onClose);
    }

    public static void ShowResetScoreDialog(CyUiDialogBox2 dialog, Action onOpen, Action<string> onClose)
    {
        ShowDialog(dialog, "RESET THE BEST TIMES\nOF ALL LEVELS?", CyUiPanelOptions.RESET_SCORE_BUTTON_NAME,
            CANCEL_BUTTON_TEXT, onOpen, onClose);
    }

    public static void ShowDeleteModelDialog(CyUiDialogBox2 dialog, Action onOpen, Action<string> onClose)
    {
        ShowDialog(dialog, "DELETE THIS MODEL?", CyUiPanelEditorSelect.DELETE_MODEL_BUTTON_NAME,
            CANCEL_BUTTON_TEXT, onOpen, onClose);
    }

    public static void ShowRateAppDialog(CyUiDialogBox2 dialog, Action onOpen, Action<string> onClose)
    {
        ShowDialog(dialog, "ENJOYING THE GAME?\nPLEASE TAKE A MOMENT TO RATE IT.", RATE_BUTTON_TEXT, "LATER",
            onOpen, onClose);
    }

    private static void ShowDialog(CyUiDialogBox2 dialog, string body, string yes, string no,
        Action onOpen, Action<string> onClose)
    {
        // onOpen runs while the dialog is still hidden, so the glow effects it switches off are
        // the window's only.
        onOpen();
        dialog.Show(body, yes, no, onClose);
    }

    /// <summary>
    /// The glow effects running in the owner's window, for a modal dialog to pause. Call it while
    /// the dialog is hidden: only active objects are searched.
    /// </summary>
    public static FixedList<CyUILabelOulineGlowEffect> GetGlowLabelsForModalDialog(GameObject owner)
    {
        return GetEnabledInChildren<CyUILabelOulineGlowEffect>(owner);
    }

    public static FixedList<CyUITextureGlowEffect> GetGlowTexturesForModalDialog(GameObject owner)
    {
        return GetEnabledInChildren<CyUITextureGlowEffect>(owner);
    }

    private static FixedList<T> GetEnabledInChildren<T>(GameObject owner) where T : MonoBehaviour
    {
        T[] components = owner.GetComponentsInChildren<T>();
        FixedList<T> list = new FixedList<T>(components.Length);
        for (int i = 0; i < components.Length; ++i)
        {
            // Disabled ones stay out: the caller enables every item again on close.
            if (components[i].enabled)
            {
                list.Add(components[i]);
            }
        }
        return list;
    }

    // ------------------------------------------------------------------------
    // Services and prefs.
    // ------------------------------------------------------------------------
    public static void ShowRatingView()
    {
        Application.OpenURL(RATING_URL);
    }

    public static void ResetScores()
    {
        for (int i = 0; i < CyLevels.SELECTABLE_LEVELS.Length; ++i)
        {
            CyMain.Prefs.ResetLevelBestTime(CyLevels.SELECTABLE_LEVELS[i].Id);
        }
        CyMain.Prefs.Save();
    }

    // ------------------------------------------------------------------------
    // Icons and labels.
    // ------------------------------------------------------------------------
    /// <summary>
    /// Dims the leaderboard icon while the online service is out of reach.
    /// </summary>
    public static void SetLeaderboardIcon(UISprite sprite)
    {
        sprite.alpha = CyMain.GameService.IsAvailable() ? 1.0f : DISABLED_ALPHA;
    }

    /// <summary>
    /// Shows the turn each side's control gives. With followsInputInversion false the icons keep
    /// the normal mapping, for screens whose left and right do not steer.
    /// </summary>
    public static void SetRotationIcons(UISprite left, UISprite right, bool followsInputInversion = true)
    {
        bool isInverted = followsInputInversion && CyMain.Prefs.IsInputInverted();
        left.spriteName = GetRotationSpriteName(true, isInverted);
        right.spriteName = GetRotationSpriteName(false, isInverted);
    }

    private static string GetRotationSpriteName(bool isLeft, bool isInverted)
    {
        return (isLeft != isInverted) ? ROTATION_LEFT_SPRITE : ROTATION_RIGHT_SPRITE;
    }

    public static void SetButtonEnabled(UIButton button, UISprite sprite, bool isEnabled)
    {
        sprite.alpha = isEnabled ? 1.0f : DISABLED_ALPHA;
    }

    /// <summary>
    /// The best time as a share of the 60 s clear, or "CLEAR" once it is reached. Example: 45.00 s
    /// shows "75%".
    /// </summary>
    public static void ShowProgressLabel(CyTimeScore bestTime, UILabel label)
    {
        if (bestTime.AsInt >= CyLevelConstants.CLEAR_TIME_IN_CENTI_SECONDS)
        {
            label.text = "CLEAR";
        }
        else
        {
            label.text = (bestTime.AsInt * 100 / CyLevelConstants.CLEAR_TIME_IN_CENTI_SECONDS) + "%";
        }

        // Level select turns the effect off while it shows "-" for a level without a time.
        label.effectStyle = UILabel.Effect.Outline;
    }
}
