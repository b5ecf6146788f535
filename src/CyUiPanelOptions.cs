/*
 * Runs the options screen: it shows the player's stored settings, toggles them when buttons are
 * pressed, and keeps a 3D menu scene moving behind the panel. OnActivate registers the face-cam
 * permission callback and works out once whether the prefab is the label or the icon variant. It
 * then fades in, loads the main-menu level, and starts the player and camera effects. Each toggle
 * writes to CyMain.Prefs, saves, and calls RefreshIcons, which redraws every widget from the
 * stored prefs rather than from UI state. OnDeactivate undoes the camera, player and callback
 * setup, so it must pair with OnActivate. Leaving the screen fades out first and switches to
 * Panel-Main only when the fade ends.
 */
using UnityEngine;
using Uzu;

public class CyUiPanelOptions : UiPanel
{
    const string BUTTON_ID_BACK = "Button-Back";
    const string BUTTON_ID_CONTROLS = "Button-Controls";
    const string BUTTON_ID_RECORD_REPLAYS = "Button-RecordReplays";
    const string BUTTON_ID_RECORD_FACECAM = "Button-RecordFaceCam";
    const string BUTTON_ID_SOUND = "Button-Sound";
    const string BUTTON_ID_RESET = "Button-Reset";
    const string BUTTON_ID_DISPLAY = "Button-Display";

    /// <summary>
    /// Button name that the reset-score dialog passes to its close callback when the reset is
    /// confirmed; any other name only closes the dialog.
    /// </summary>
    public const string RESET_SCORE_BUTTON_NAME = "OK";

    [SerializeField]
    private CySimpleCamera _camera;

    [SerializeField]
    private CySimplePlayer _player;

    [SerializeField]
    private UISprite _rotationIconLeft;

    [SerializeField]
    private UISprite _rotationIconRight;

    [SerializeField]
    private UISprite _soundIconSprite;

    [SerializeField]
    private UISprite _controlsIconSprite;

    [SerializeField]
    private UILabel _recordReplaysLabel;

    [SerializeField]
    private UILabel _recordFaceCamLabel;

    [SerializeField]
    private GameObject _recordFaceCamObject;

    [SerializeField]
    private CyUiDialogBox2 _resetScoreDialog;

    [SerializeField]
    private CyUiDialogBox2 _singleButtonDialog;


    /// <summary>
    /// Set after the first activation, so the variant search below runs once and its result holds
    /// for the panel's lifetime.
    /// </summary>
    bool _areReferenceObjectsInitialized = false;
    UILabel _controlsLabel;
    UILabel _soundLabel;
    UILabel _displayLabel;
    /// <summary>
    /// True for the label variant. It picks which branch of RefreshIcons runs and whether the
    /// rotation icons animate on a controls toggle.
    /// </summary>
    bool _useLabelUI = false;
    /// <summary>
    /// Tracks dialog open and close for navigation and supplies the main-window nav group that the
    /// select button reads in OnUpdate.
    /// </summary>
    CyUiNavHelper _navHelper;


    protected override void Awake()
    {
        base.Awake();
        _navHelper = new CyUiNavHelper(gameObject);
    }

    public override void OnActivate()
    {
        // Must be registered before RefreshIcons at the end of this method, because RefreshIcons
        // can request the face-cam permission that this callback answers.
        CyRecordingService.RegisterFaceCamPermissionCallback(OnFaceCamRecordingPermissions);

        if (!_areReferenceObjectsInitialized) {
            // We can't reference specific widgets in the prefab so we'll
            // find them procedurally. We have 2 versions of the options
            // screen: One using labels and one using icons. We check
            // for the existence of a label to determine which UI version
            // we are using.
            var controlsLabel = Util.FindInChildren(CachedXform, BUTTON_ID_CONTROLS, true).FindChild("Label");

            if (controlsLabel == null) {
                _useLabelUI = false;
            }
            else {
                // We are using the LabelUI variant...
                _useLabelUI = true;
                _controlsLabel = controlsLabel.GetComponent<UILabel>();
                _soundLabel = Util.FindInChildren(CachedXform, BUTTON_ID_SOUND, true).FindChild("Label").GetComponent<UILabel>();
                // The display button is optional. When it is absent, _displayLabel stays null and
                // RefreshIcons skips the display text.
                var displayButton = Util.FindInChildren(CachedXform, BUTTON_ID_DISPLAY, true);
                if (displayButton != null) {
                    _displayLabel = displayButton.FindChild("Label").GetComponent<UILabel>();
                }
            }

            _areReferenceObjectsInitialized = true;
        }

        CyMain.ScreenFilterController.FadeIn(0.2f);

        CyMain.LevelController.LoadLevel(CyLevels.MAIN_MENU, CyPhaseId.PHASE_1);
        CyMain.LevelController.LoadMenuBlockConfig();

        CyUiPanelMain.EnableSimplePlayer(_player, _camera, true);

        // reset player.
        _player.Reset();

        // 3d background camera zoom-in effect.
        _camera.DoImmediatePositionSnap = true;
        _camera.AutoRotate = true;
        _camera.EnableFOVPulse(CyUiPanelMain.CAMERA_BASE_FOV, CyUiPanelMain.CAMERA_SCALE_FACTOR, CyUiPanelMain.CAMERA_TIME_SCALE);

        // Show/hide stuff on the player.
        CyPlayerMgr.LocalPlayer.SetModelVisibility(false);
        CyPlayerMgr.LocalPlayer.SetTrailEffectVisibility(false);

        RefreshIcons();
    }

    public override void OnDeactivate()
    {
        _camera.DisableFOVPulse();
        _camera.AutoRotate = false;
        CyUiPanelMain.EnableSimplePlayer(_player, _camera, false);
        CyRecordingService.UnregisterFaceCamPermissionCallback(OnFaceCamRecordingPermissions);
    }

    public override void OnPress(UiWidget widget, bool isPressed)
    {
        // Presses are ignored while a fade runs, so a press during the fade-in or during the back
        // fade-out cannot start a second action or panel change.
        if (CyMain.ScreenFilterController.IsFading()) {
            return;
        }

        // Only the press-down edge acts; the release call does nothing.
        if (isPressed) {
            OnPressStart(widget);
        }
    }

    void OnPressStart(UiWidget widget)
    {
        CyUiUtil.PlayWidgetPressAnimation(widget);

        ACSoundMgr.PlaySoundClip("UIButtonForward");

        // Dispatch uses the widget's GameObject name. A name that matches none of the constants
        // still gets the press animation and sound, but nothing else happens.
        switch (widget.name) {
        case BUTTON_ID_BACK:
            BackToMainMenu();
            break;
        case BUTTON_ID_CONTROLS:
            DoToggleControls();
            break;
        case BUTTON_ID_RECORD_REPLAYS:
            if (!CyRecordingService.IsRecordingSupported) {
                CyUiUtil.ShowSingleButtonDialog(_singleButtonDialog, "REPLAYS ARE [3d9cca]NOT SUPPORTED[-]\nON YOUR DEVICE.", OnDialogOpen, OnSingleButtonDialogClose);
            }
            else {
                DoToggleRecordReplays();
            }
            break;
        case BUTTON_ID_RECORD_FACECAM:
            if (!CyRecordingService.IsFaceCamSupported) {
                CyUiUtil.ShowSingleButtonDialog(_singleButtonDialog, "FACECAM RECORDING IS\n[3d9cca]NOT SUPPORTED[-] ON YOUR DEVICE.", OnDialogOpen, OnSingleButtonDialogClose);
            }
            else {
                DoToggleFaceCam();
            }
            break;
        case BUTTON_ID_SOUND:
            DoToggleSound();
            break;
        case BUTTON_ID_RESET:
            CyUiUtil.ShowResetScoreDialog(_resetScoreDialog, OnDialogOpen, OnResetScoreDialogClose);
            break;
        case BUTTON_ID_DISPLAY:
            DoToggleDisplay();
            break;
        }
    }

    void DoToggleControls()
    {
        // The new value is the stored pref inverted, not the label's text, so the label can never
        // drift out of sync with what is saved.
        var isInputInverted = !CyMain.Prefs.IsInputInverted();
        CyMain.Prefs.SetInputInverted(isInputInverted);
        CyMain.Prefs.Save();

        RefreshIcons();

        if (_useLabelUI) {
            // Only the left icon's scale-up gets a completion callback. That one callback scales
            // both icons back down, so the right icon passes null to avoid a second call.
            CyUiUtil.RotationIconScaleUp(_rotationIconLeft, true, OnRotationIconScaleUpDone);
            CyUiUtil.RotationIconScaleUp(_rotationIconRight, false, null);
        }
    }

    void DoToggleSound()
    {
        // The mute flag is flipped first and the pref stores its inverse. For example, IsMute
        // becoming true saves sound-enabled as false.
        ACSoundMgr.IsMute = !ACSoundMgr.IsMute;
        CyMain.Prefs.SetSoundEnabled(!ACSoundMgr.IsMute);
        CyMain.Prefs.Save();
        RefreshIcons();
    }

    void DoToggleRecordReplays()
    {
        var isRecordReplaysEnabled = !CyMain.Prefs.IsRecordReplayEnabled();
        CyMain.Prefs.SetRecordReplayEnabled(isRecordReplaysEnabled);
        CyMain.Prefs.Save();

        RefreshIcons();
    }

    void DoToggleFaceCam()
    {
        var isRecordFaceCamEnabled = !CyMain.Prefs.IsRecordFaceCamEnabled();
        CyMain.Prefs.SetRecordFaceCamEnabled(isRecordFaceCamEnabled);
        CyMain.Prefs.Save();

        RefreshIcons();
    }

    /// <summary>
    /// Called by the recording service in response to the RequestFaceCamPermission issued from
    /// RefreshIcons. A grant needs no action here.
    /// </summary>
    void OnFaceCamRecordingPermissions(bool isGranted)
    {
        if (!isGranted) {
            // User did not grant permission. Turn off setting.
            CyMain.Prefs.SetRecordFaceCamEnabled(false);

            CyMain.Prefs.Save();

            // The pref is now false, so this refresh shows OFF and does not request permission
            // again.
            RefreshIcons();

            CyUiUtil.ShowSingleButtonDialog(_singleButtonDialog, "NO CAMERA PERMISSION.\nFACE CAM IS TURNED OFF.", OnDialogOpen, OnSingleButtonDialogClose);
        }
    }

    void DoToggleDisplay()
    {
        // The new state is not read here. The label is updated by the delayed refresh below.
        Screen.fullScreen = !Screen.fullScreen;

        // On some platforms (OSX..) the call to toggle fullscreen
        // won't resolve until the next frame. Work-around: Schedule
        // a RefreshIcons() call for the next frame.
        StartCoroutine(RefreshIconsDelayed());
    }

    void OnRotationIconScaleUpDone()
    {
        CyUiUtil.RotationIconScaleDown(_rotationIconLeft);
        CyUiUtil.RotationIconScaleDown(_rotationIconRight);
    }

    bool IsDialogOpen()
    {
        // Both dialogs share the navigation helper, so either one being visible blocks the select
        // and back handling in OnUpdate.
        return _resetScoreDialog.IsVisible || _singleButtonDialog.IsVisible;
    }

    void OnDialogOpen()
    {
        _navHelper.OnDialogOpened();
    }

    void OnDialogClose()
    {
        _navHelper.OnDialogClosed();
    }

    /// <summary>
    /// The single-button dialog has only one outcome, so the button name is ignored.
    /// </summary>
    void OnSingleButtonDialogClose(string buttonName)
    {
        OnDialogClose();
    }

    void OnResetScoreDialogClose(string buttonName)
    {
        // Scores are reset only when the confirm button is named "OK". Cancelling closes the
        // dialog without changes.
        if (buttonName == RESET_SCORE_BUTTON_NAME)
        {
            CyUiUtil.ResetScores();
        }
        OnDialogClose();
    }

    System.Collections.IEnumerator RefreshIconsDelayed()
    {
        // wait 1 frame
        yield return null;
        // Runs one frame after DoToggleDisplay, once Screen.fullScreen reports the new mode.
        RefreshIcons();
    }

    void RefreshIcons()
    {
        // The label variant shows controls, sound and display as text. Replay and face-cam widgets
        // are updated only in the icon variant below.
        if (_useLabelUI) {
            // label-based ui

            // Controls
            if (CyMain.Prefs.IsInputInverted()) {
                _controlsLabel.text = "CONTROLS: INVERTED";
            }
            else {
                _controlsLabel.text = "CONTROLS: NORMAL";
            }

            // Rotation icons
            CyUiUtil.SetRotationIcons(_rotationIconLeft, _rotationIconRight, true);

            // Sound
            if (CyMain.Prefs.IsSoundEnabled()) {
                _soundLabel.text = "SOUND: ON";
            }
            else {
                _soundLabel.text = "SOUND: OFF";
            }

            // Display
            if (_displayLabel != null) {
                if (Screen.fullScreen) {
                    _displayLabel.text = "DISPLAY: FULLSCREEN";
                }
                else {
                    _displayLabel.text = "DISPLAY: WINDOWED";
                }
            }
        }
        else {
            // icon-based ui

            // Sound
            if (CyMain.Prefs.IsSoundEnabled()) {
                _soundIconSprite.spriteName = "icon_sound_on";
            }
            else {
                _soundIconSprite.spriteName =  "icon_sound_off";
            }

            // Controls
            if (CyMain.Prefs.IsInputInverted())
            {
                _controlsIconSprite.spriteName = "icon_controls_invert";
            }
            else
            {
                _controlsIconSprite.spriteName = "icon_controls_normal";
            }

            // Record Replays
            if (CyMain.Prefs.IsRecordReplayEnabled())
            {
                _recordReplaysLabel.text = "ON";
                // The face-cam toggle is shown only while replay recording is on.
                _recordFaceCamObject.SetActive(true);
            }
            else
            {
                _recordReplaysLabel.text = "OFF";
                _recordFaceCamObject.SetActive(false);
            }

            // Request facecam permission (if FaceCam button is visible and facecam pref is enabled)
            if (_recordFaceCamObject.activeSelf)
            {
                if (CyMain.Prefs.IsRecordFaceCamEnabled())
                {
                    _recordFaceCamLabel.text = "ON";
                    // Requested on every refresh while both prefs are on, including each
                    // activation and each toggle. A denial comes back through
                    // OnFaceCamRecordingPermissions.
                    CyRecordingService.RequestFaceCamPermission();
                }
                else
                {
                    _recordFaceCamLabel.text = "OFF";
                }
            }
        }
    }

    public override void OnUpdate()
    {

        // Handles keyboard and gamepad input. Select fires the same handler as a touch, on the
        // widget currently selected in the main nav group, and does nothing when no widget is
        // selected.
        if (!IsDialogOpen()) {

            if (CyUiUtil.CheckSelectButton()) {
                var widget = CyUiUtil.GetSelectedWidget(_navHelper.MainWindowNavGroup);
                if (widget != null) {
                    OnPressStart(widget);
                }
            }

            if ((CyUiUtil.CheckBackButton() || CyUiUtil.CheckCancelButton()) && !CyMain.ScreenFilterController.IsFading()) {
                BackToMainMenu();
            }
        }
    }

    void BackToMainMenu()
    {
        ACSoundMgr.PlaySoundClip("UIButtonBackward");
        // The panel changes only in ToMainMenuEnd, once the 0.2-second fade-out has finished.
        CyMain.ScreenFilterController.FadeOut(0.2f, ToMainMenuEnd);
    }

    void ToMainMenuEnd()
    {
        OwnerManager.ChangeCurrentPanel("Panel-Main");
    }
}
