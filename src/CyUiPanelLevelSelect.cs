/*
 * Runs a level-select screen that steps through CyLevels.SELECTABLE_LEVELS, previews the selected
 * level behind the UI, and shows its name, difficulty, best time and progress. Left/right keys and
 * buttons move one level at once and push a held "impulse"; while an impulse is held, OnUpdate
 * repeats the move every SCROLL_TIME seconds in the most recent direction. Each move fades only
 * the level layer out for 0.1 s, and the reload and relabel happen in the fade-out callback
 * through OnLevelChanged. Leaderboard, Facebook and Twitter actions share two dialogs, and
 * face-cam recording permission follows the replay preferences. While either dialog is visible,
 * OnUpdate does nothing.
 */
using System;
using UnityEngine;
using Uzu;

public class CyUiPanelLevelSelect : UiPanel
{
    // ------------------------------------------------------------------------
    // PRIVATE ENUM
    // ------------------------------------------------------------------------
    private enum ImpulseType {
        ImpulseLeft,
        ImpulseRight,
        /// <summary>
        /// Not a direction: its value is the capacity given to _impulses, one slot per direction.
        /// </summary>
        ImpulseCount
    }

    // ------------------------------------------------------------------------
    // CONSTANTS
    // ------------------------------------------------------------------------
    const string BUTTON_ID_ACHIEVEMENTS   = "Button-Achievements";
    const string BUTTON_ID_LEFT         = "Button-Left";
    const string BUTTON_ID_RIGHT        = "Button-Right";
    const string BUTTON_ID_BACK         = "Button-Back";
    const string BUTTON_ID_PLAY         = "Button-Play";
    const string BUTTON_ID_FACEBOOK     = "Button-Facebook";
    const string BUTTON_ID_TWITTER      = "Button-Twitter";

    /// <summary>
    /// Used both as the auto-repeat interval for a held direction and as the fade time for
    /// entering, leaving and starting play.
    /// </summary>
    public const float SCROLL_TIME      = 0.2f;

    // ------------------------------------------------------------------------
    // INSPECTOR FIELDS
    // ------------------------------------------------------------------------
    [SerializeField]
    private CySimpleCamera _camera;

    [SerializeField]
    private CySimplePlayer _player;

    [SerializeField]
    private UILabel _levelLabel;

    [SerializeField]
    private UILabel _bestTimeLabel;

    [SerializeField]
    private UILabel _progressLabel; 

    [SerializeField]
    private UISprite _gameCenterIconeSprite;

    [SerializeField]
    private UISprite _rotationIconLeft;

    [SerializeField]
    private UISprite _rotationIconRight;

    [SerializeField]
    private CyUiDifficultyDisplay _difficultyDisplay;

    [SerializeField]
    private GameObject _lockedLevelOverlayObject;

    [SerializeField]
    private CyUiDialogBox2 _comingSoonDialog;

    [SerializeField]
    private CyUiDialogBox2 _confirmDialog;

    // ------------------------------------------------------------------------
    // NON-SERIALIZED FIELDS
    // ------------------------------------------------------------------------

    private FixedList<ImpulseType> _impulses = new FixedList<ImpulseType>((int)ImpulseType.ImpulseCount);
    /// <summary>
    /// Created in Awake because it needs this panel's GameObject; only the dialog open/close
    /// callbacks use it.
    /// </summary>
    private CyUiNavHelper _navHelper;

    /// <summary>
    /// Index into CyLevels.SELECTABLE_LEVELS, kept in range by the wrap in DoPreviousLevel and
    /// DoNextLevel; OnActivate does not reset it, so returning to this panel keeps the last
    /// selection.
    /// </summary>
    private int _currentLevelIndex;
    /// <summary>
    /// Time counted toward the next auto-repeat; reset to zero by each new impulse, after each
    /// repeat, and on any frame with no impulse held.
    /// </summary>
    private float _elapsedTime;

    // ------------------------------------------------------------------------
    // METHODS
    // ------------------------------------------------------------------------
    #region Panel's Life Cycle
    protected override void Awake ()
    {
        base.Awake ();

        _navHelper = new CyUiNavHelper (gameObject);
    }

    /// <summary>
    /// Authenticate's callback; the result is ignored and the icons are refreshed whether or not it
    /// succeeded.
    /// </summary>
    private void OnAuthentication(bool success)
    {
        RefreshIcons ();
    }

    private void OnApplicationPause (bool pauseStatus)
    {
        if (pauseStatus == false)
        {
            RefreshIcons ();
            CyMain.GameService.Authenticate (OnAuthentication);
        }

        // Pausing turns the face cam off when both recording prefs are on; resuming asks for
        // permission again if the face cam is off, and the answer comes back through
        // OnFaceCamRecordingPermissions.
        if (pauseStatus == true)
        {
            if (CyMain.Prefs.IsRecordReplayEnabled() && CyMain.Prefs.IsRecordFaceCamEnabled())
            {
                CyRecordingService.DisableFaceCam();
            }
        }
        else
        {
            if (CyMain.Prefs.IsRecordReplayEnabled() && CyMain.Prefs.IsRecordFaceCamEnabled()
                && CyRecordingService.IsFaceCamEnabled() == false)
            {
                CyRecordingService.RequestFaceCamPermission();
            }
        }
    }

    public override void OnActivate()
    {
        // Registered before any RequestFaceCamPermission call below, so the answer reaches this
        // panel; OnDeactivate removes it.
        CyRecordingService.RegisterFaceCamPermissionCallback(OnFaceCamRecordingPermissions);

        CyMain.ScreenFilterController.FadeIn(SCROLL_TIME);

        // Clears any direction still held when the panel was last left, so it does not start
        // auto-scrolling on entry.
        _impulses.Clear();
        EnableSimplePlayer(/*isEnabled=*/true);
        _player.Reset ();
        _camera.EnableFOVPulse(100f, 1.05f, 4);
        CyPlayerMgr.LocalPlayer.SetModelVisibility(true);
        CyPlayerMgr.LocalPlayer.SetTrailEffectVisibility(false);

        // Loads the level at the current index, fills the labels and fades the level layer in.
        OnLevelChanged ();

        // special case to prepare the menu block.
        CyMain.LevelController.LoadMenuBlockConfig();

        // With both recording prefs on, permission is requested unless the face cam is already
        // enabled; otherwise the face cam is turned off.
        if (CyMain.Prefs.IsRecordReplayEnabled()
                && CyMain.Prefs.IsRecordFaceCamEnabled())
        {
            if (CyRecordingService.IsFaceCamEnabled() == false)
            {
                CyRecordingService.RequestFaceCamPermission();
            }
        }
        else
        {
            CyRecordingService.DisableFaceCam();
        }

        RefreshIcons ();
    }

    public override void OnDeactivate()
    {
        _camera.DisableFOVPulse();
        EnableSimplePlayer(/*isEnabled=*/false);

        CyRecordingService.UnregisterFaceCamPermissionCallback(OnFaceCamRecordingPermissions);
    }

    /// <summary>
    /// Keeps exactly one of each pair active: the simple player or CyPlayer on the player object,
    /// and the simple camera or CyFollowCamera on the camera object.
    /// </summary>
    private void EnableSimplePlayer(bool isEnabled)
    {
        _player.enabled = isEnabled;

        CyPlayer player = _player.gameObject.GetComponent<CyPlayer>();
        player.enabled = !isEnabled;

        _camera.enabled = isEnabled;
        CyFollowCamera followCamera = _camera.gameObject.GetComponent<CyFollowCamera>();
        followCamera.enabled = !isEnabled;
    }

    #endregion // Panel's Life Cycle

    public override void OnUpdate ()
    {
        // Dialogs are modal for this loop: no navigation, select, back or auto-repeat, and
        // _elapsedTime stops counting.
        if (IsDialogOpen())
        {
            return;
        }

        // Both left and right key handling sit behind the check for a "Left" key definition.
        if (CyMain.GameInput.IsKeyDefined("Left"))
        {
            if (CyMain.GameInput.GetKeyDown_Left())
            {
                AddImpulse(ImpulseType.ImpulseLeft);
                PreviousLevel();
            }

            // Testing GetKey_Left() == false clears the impulse on any frame the key is up, not
            // only on the frame it is released.
            if (CyMain.GameInput.GetKeyUp_Left() || CyMain.GameInput.GetKey_Left() == false)
            {
                RemoveImpulse(ImpulseType.ImpulseLeft);
            }

            if (CyMain.GameInput.GetKeyDown_Right())
            {
                AddImpulse(ImpulseType.ImpulseRight);
                NextLevel();
            }

            if (CyMain.GameInput.GetKeyUp_Right() || CyMain.GameInput.GetKey_Right() == false)
            {
                RemoveImpulse(ImpulseType.ImpulseRight);
            }
        }

        if (CyUiUtil.CheckSelectButton())
        {
            PlaySelectedLevel();
        }

        if ((CyUiUtil.CheckBackButton() || CyUiUtil.CheckCancelButton()) && !CyMain.ScreenFilterController.IsFading())
        {
            BackToMainMenu();
        }
    
        // Auto-repeat trace: a press moves once and zeroes _elapsedTime; with 0.05 s frames it
        // climbs to about 0.2 over four frames, and the fifth frame moves again and zeroes it. The
        // frame that fires does not add its deltaTime.
        if (_impulses.Count > 0)
        {
            if (_elapsedTime >= SCROLL_TIME)
            {
                ImpulseType impulse;

                // Slot 0 holds the newest direction because AddImpulse inserts at the front; if
                // both are held and the newer is released, repeat falls back to the older one.
                impulse = _impulses[0];

                if (impulse == ImpulseType.ImpulseLeft)
                {
                    PreviousLevel();
                }
                else
                {
                    NextLevel();
                }

                _elapsedTime = 0f;
            }
            else
            {
                _elapsedTime += Time.deltaTime;
            }
        }
        else
        {
            _elapsedTime = 0f;
        }
    }

    private bool IsDialogOpen()
    {
        return _comingSoonDialog.IsVisible || _confirmDialog.IsVisible;
    }

    /// <summary>
    /// Release matters only for the left and right buttons, where it stops the auto-repeat.
    /// </summary>
    public override void OnPress (UiWidget widget, bool isPressed)
    {
        if (isPressed)
        {
            OnPressStart (widget);
        }
        else
        {
            OnPressEnd (widget);
        }
    }


    private void OnPressStart (UiWidget widget)
    {
        CyUiUtil.PlayWidgetPressAnimation (widget);

        switch (widget.name)
        {
        case BUTTON_ID_BACK:
            // Back, Play and Achievements are ignored during a fade; Left and Right are not.
            if (CyMain.ScreenFilterController.IsFading()) break;
            BackToMainMenu ();
            break;

        case BUTTON_ID_PLAY:
            if (CyMain.ScreenFilterController.IsFading()) break;
            PlaySelectedLevel ();
            break;

        // The arrow buttons behave like the keys: one move now, and a held impulse until
        // OnPressEnd removes it.
        case BUTTON_ID_LEFT:
            AddImpulse(ImpulseType.ImpulseLeft);
            PreviousLevel ();
            break;

        case BUTTON_ID_RIGHT:
            AddImpulse(ImpulseType.ImpulseRight);
            NextLevel ();
            break;

        case BUTTON_ID_ACHIEVEMENTS:
            if (CyMain.ScreenFilterController.IsFading()) break;
            // The leaderboard shown is the one for the selected level's Id.
            if (CyMain.GameService.IsAvailable())
            {
                CyLevelDesc levelDesc = GetCurrentLevelDesc();
                CyMain.GameService.ShowLeaderboard(levelDesc.Id);
            }
            else
            {
                ACSoundMgr.PlaySoundClip("UIButtonForward");
                // _comingSoonDialog serves as a general one-button message box here and in
                // OnSocialPostResult.
                CyUiUtil.ShowSingleButtonDialog(_comingSoonDialog, "UNABLE TO CONNECT TO\nONLINE SERVICES.", 
                                                OnDialogOpen, OnComingSoonDialogClose);

            }
            break;

        case BUTTON_ID_FACEBOOK:
            ACSoundMgr.PlaySoundClip("UIButtonForward");

            // _confirmDialog is shared by Facebook and Twitter; the close callback passed in
            // decides which network is posted to.
            CyUiUtil.ShowConfirmFacebookPostDialog(_confirmDialog, OnDialogOpen,
                OnFacebookConfirmDialogClose);
            break;

        case BUTTON_ID_TWITTER:
            ACSoundMgr.PlaySoundClip("UIButtonForward");

            CyUiUtil.ShowConfirmTwitterPostDialog(_confirmDialog, OnDialogOpen,
                OnTwitterConfirmDialogClose);

            break;
        }
    }

    private void OnPressEnd (UiWidget widget)
    {
        switch (widget.name)
        {
        case BUTTON_ID_LEFT:
            RemoveImpulse(ImpulseType.ImpulseLeft);
            break;

        case BUTTON_ID_RIGHT:
            RemoveImpulse(ImpulseType.ImpulseRight);
            break;
        }
    }

    private void OnDialogOpen()
    {
        _navHelper.OnDialogOpened();
    }

    private void OnDialogClose()
    {
        _navHelper.OnDialogClosed();
    }

    /// <summary>
    /// Overload matching the dialog close callback, which passes the pressed button's name; the
    /// name is ignored.
    /// </summary>
    private void OnDialogClose(String buttonName)
    {
        OnDialogClose();
    }

    private void OnComingSoonDialogClose(String buttonName)
    {
        OnDialogClose();
    }

    private void OnFacebookConfirmDialogClose(String buttonName)
    {
        // Only a button named "OK" posts; any other choice just closes the dialog. The score comes
        // from the level the LevelController has loaded, not from _currentLevelIndex.
        if (buttonName == "OK")
        {
            CyLevelController levelController = CyMain.LevelController;
            CyLevelDesc levelDesc = levelController.CurrentLevelDesc;
            CyTimeScore bestTimeScore = CyMain.Prefs.GetLevelBestTime(levelDesc.Id);
            CyLevelFormat.Header header = CyMain.LevelController.CurrentLevelHeader;
            CyMain.SocialService.ReportScoreToFacebook(header.displayName, bestTimeScore, OnSocialPostResult);
        }

        // The dialog is closed either way; OnSocialPostResult may then reopen _comingSoonDialog if
        // the post fails.
        OnDialogClose();
    }

    private void OnTwitterConfirmDialogClose(String buttonName)
    {
        if (buttonName == "OK")
        {
            DoReportScoreToTwitter();
        }

        OnDialogClose();
    }

    /// <summary>
    /// Reads the same level and best time as the Facebook path, then posts to Twitter.
    /// </summary>
    private void DoReportScoreToTwitter()
    {
        CyLevelController levelController = CyMain.LevelController;
        CyLevelDesc levelDesc = levelController.CurrentLevelDesc;
        CyTimeScore bestTimeScore = CyMain.Prefs.GetLevelBestTime(levelDesc.Id);
        CyLevelFormat.Header header = CyMain.LevelController.CurrentLevelHeader;
        CyMain.SocialService.ReportScoreToTwitter(header.displayName, bestTimeScore, OnSocialPostResult);
    }

    /// <summary>
    /// A successful post shows nothing.
    /// </summary>
    private void OnSocialPostResult(bool isSuccess)
    {

        if (isSuccess == false)
        {
            CyUiUtil.ShowSocialPostFailedDialog(_comingSoonDialog, OnDialogOpen, OnDialogClose);
        }
    }

    /// <summary>
    /// A refusal turns the face-cam preference off and saves it, so later activations and resumes
    /// stop asking.
    /// </summary>
    private void OnFaceCamRecordingPermissions(bool isGranted)
    {
        if (isGranted)
        {
            CyRecordingService.EnableFaceCam();
        }
        else
        {
            CyMain.Prefs.SetRecordFaceCamEnabled(false);
            CyMain.Prefs.Save();
        }
    }

    /// <summary>
    /// Removing first keeps each direction in the list at most once, and inserting at slot 0 makes
    /// it the newest; zeroing _elapsedTime gives a full SCROLL_TIME before the first repeat.
    /// </summary>
    private void AddImpulse(ImpulseType impulse)
    {
        _elapsedTime = 0f;

        RemoveImpulse(impulse);
        _impulses.Insert(0, impulse);
    }

    private void RemoveImpulse(ImpulseType impulse)
    {
        // An index equal to Count is treated as not found, so removing a direction that is not
        // held does nothing.
        int i = _impulses.FindIndex(impulse);

        if (i != _impulses.Count)
        {
            _impulses.RemoveAt(i);
        }
    }

    private void BackToMainMenu()
    {
        ACSoundMgr.PlaySoundClip("UIButtonBackward");
        // The switch to "Panel-Main" waits for ToMainMenuEnd after the fade-out.
        CyMain.ScreenFilterController.FadeOut(SCROLL_TIME, ToMainMenuEnd);
    }

    private void PlaySelectedLevel()
    {
        if (IsCurrentLevelLocked() == false)
        {
            ACSoundMgr.PlaySoundClip("UIButtonForward");
            // Only the level layer fades, and ToGameEnd then moves to "Panel-GameMode".
            CyMain.ScreenFilterController.FadeOutLevelOnly(SCROLL_TIME, ToGameEnd);
        }
    }

    /// <summary>
    /// With inverted input the two directions swap; keys, buttons and auto-repeat all come through
    /// PreviousLevel and NextLevel.
    /// </summary>
    public void PreviousLevel()
    {
        if (CyMain.Prefs.IsInputInverted())
        {
            DoNextLevel();
            return;
        }

        DoPreviousLevel();
    }

    public void NextLevel()
    {
        if (CyMain.Prefs.IsInputInverted())
        {
            DoPreviousLevel();
            return;
        }

        DoNextLevel();
    }

    private void DoPreviousLevel()
    {
        ACSoundMgr.PlaySoundClip("SelectedLevelChanged");

        // The index changes at once, but the level shown is replaced only when ToPreviousLevelEnd
        // runs after this 0.1-second fade.
        CyMain.ScreenFilterController.FadeOutLevelOnly(0.1f, ToPreviousLevelEnd);
        _player.RequestMoveLeft ();

        _currentLevelIndex--;
        // Wraps to the last level. Example: with 6 selectable levels, index 0 goes to 5.
        if (_currentLevelIndex < 0)
        {
            _currentLevelIndex = CyLevels.SELECTABLE_LEVELS.Length - 1;
        }
    }

    private void DoNextLevel()
    {
        ACSoundMgr.PlaySoundClip("SelectedLevelChanged");

        CyMain.ScreenFilterController.FadeOutLevelOnly(0.1f, this.ToNextLevelEnd);
        _player.RequestMoveRight();

        _currentLevelIndex++;
        // Wraps to the first level: index Length - 1 moves to 0.
        if (_currentLevelIndex == CyLevels.SELECTABLE_LEVELS.Length)
        {
            _currentLevelIndex = 0;
        }
    }

    private void OnLevelChanged()
    {
        if (IsCurrentLevelLocked())
        {
            _lockedLevelOverlayObject.SetActive (true);
        }
        else
        {
            _lockedLevelOverlayObject.SetActive (false);
        }

        // The level is loaded at PHASE_1 while the level layer fades back in, and the level's
        // music is restarted.
        CyMain.ScreenFilterController.FadeInLevelOnly(0.1f);
        CyLevelDesc levelDesc = GetCurrentLevelDesc();
        CyMain.LevelController.LoadLevel(levelDesc, CyPhaseId.PHASE_1);
        CyMain.AudioController.PlayLevelBgm();
        CyLevelFormat.Header header = CyMain.LevelController.CurrentLevelHeader;
        _levelLabel.text = header.displayName;
        _difficultyDisplay.SetDifficulty (header.difficulty);

        CyTimeScore bestTime = CyMain.Prefs.GetLevelBestTime (levelDesc.Id);
        // A best time of 0 means no time is recorded: both labels show "-" and the progress label
        // loses its effect; otherwise ShowProgressLabel fills it from the time.
        if (bestTime.AsInt == 0)
        {
            _bestTimeLabel.text = "-";
            _progressLabel.text = "-";
            _progressLabel.effectStyle = UILabel.Effect.None;
        }
        else
        {
            _bestTimeLabel.text = bestTime.AsString;
            CyUiUtil.ShowProgressLabel (bestTime, _progressLabel); 
        }

        RefreshIcons();
    }

    /// <summary>
    /// Also called on activation, after authentication and on resume, as well as on each level
    /// change.
    /// </summary>
    private void RefreshIcons()
    {
        CyUiUtil.SetLeaderboardIcon (_gameCenterIconeSprite);
        CyUiUtil.SetRotationIcons(_rotationIconLeft, _rotationIconRight);
    }

    private CyLevelDesc GetCurrentLevelDesc()
    {
        return CyLevels.SELECTABLE_LEVELS[_currentLevelIndex];
    }

    private bool IsCurrentLevelLocked()
    {
        bool isLocked = false;

        return isLocked;
    }

    #region Call back
    /// <summary>
    /// Both callbacks do the same thing because the index is already updated before the fade
    /// starts.
    /// </summary>
    private void ToPreviousLevelEnd()
    {
        OnLevelChanged();
    }

    private void ToNextLevelEnd()
    {
        OnLevelChanged();
    }

    private void ToMainMenuEnd()
    {
        OwnerManager.ChangeCurrentPanel ("Panel-Main");
    }

    private void ToGameEnd()
    {
        OwnerManager.ChangeCurrentPanel ("Panel-GameMode");
    }
    #endregion // Call back
}
