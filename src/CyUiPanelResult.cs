/*
 * Runs the result screen after a level ends: it scores the run, offers retry and back, and handles
 * sharing, leaderboard and replay actions. OnActivate calls ShowScore, which compares the run with
 * the stored best time, saves a new record, reports the score and fills the labels. Its result
 * picks which replay icon is shown. Touch presses go through OnPressStart by widget name, while
 * the select and back buttons in OnUpdate map straight to Retry and Back, and all of this is
 * skipped while a dialog is open. Leaving always fades out first and then switches panels in a
 * fade callback. The face-cam permission callback lives from OnActivate to OnDeactivate, and app
 * pause and resume stop or re-request face-cam recording.
 */
using UnityEngine;
using Uzu;

public class CyUiPanelResult : UiPanel
{
    const string BUTTON_ID_ACHIEVEMENTS = "Button-Achievements";
    const string BUTTON_ID_BACK = "Button-Back";
    const string BUTTON_ID_RETRY = "Button-Retry";
    const string BUTTON_ID_FACEBOOK = "Button-Facebook";
    const string BUTTON_ID_TWITTER = "Button-Twitter";
    /// <summary>
    /// Button that opens the last replay; it works only when the replay pref is on.
    /// </summary>
    const string BUTTON_ID_EVERYPLAYSHARE = "Button-EveryPlayShare";

    [SerializeField]
    private UILabel _levelLabel;

    [SerializeField]
    private UILabel _scoreLabel;

    [SerializeField]
    private UILabel _bestTimeStaticLabel;

    [SerializeField]
    private UILabel _bestTimeLabel;

    [SerializeField]
    private UILabel _newRecordLabel;

    [SerializeField]
    private UILabel _progressLabel;

    [SerializeField]
    private UISprite _gameCenterIconeSprite;

    [SerializeField]
    private CyUiDialogBox2 _comingSoonDialog;

    [SerializeField]
    private CyUiDialogBox2 _confirmDialog;

    [SerializeField]
    private GameObject _replayIconObject;

    [SerializeField]
    private GameObject _shareAndReplayIconObject;

    // Info text is setup as multiple lines of text. If the device does not support social
    // services, then we need to offset the y position to center the text.
    [SerializeField]
    private Transform _infoTextXform;

    /// <summary>
    /// Tracks dialog open and close for navigation; every dialog on this panel reports to it
    /// through OnDialogOpen and OnDialogClose.
    /// </summary>
    CyUiNavHelper _navHelper;

    protected override void Awake()
    {
        base.Awake();

        _navHelper = new CyUiNavHelper(gameObject);

        // Applied once in Awake. Without social services the info text block is moved down to a
        // local y of -38.
        if (!CyApp.UseSocialServices) {
            var pos = _infoTextXform.localPosition;
            pos.y = -38; // hardcoded value
            _infoTextXform.localPosition = pos;
        }
    }

    // Delegate for Game Service authentication.
    void OnAuthentication(bool success) {
        // The leaderboard icon is redrawn whether authentication succeeded or failed.
        RefreshIcons();
    }

    void OnApplicationPause(bool pauseStatus) {

        // On resume, the icon is redrawn immediately and again when the new authentication attempt
        // reports back.
        if (!pauseStatus) {
            RefreshIcons();
            CyMain.GameService.Authenticate(OnAuthentication);
        }

        if (pauseStatus) {
            // Sanity check to make sure that if the app is being paused due to incoming call, text msg, email, etc,
            // the app doesn't continue to record facecam.
            if (CyMain.Prefs.IsRecordReplayEnabled() && CyMain.Prefs.IsRecordFaceCamEnabled()) {
                // Face cam is shut off only when both prefs say it could be running.
                CyRecordingService.DisableFaceCam();
            }
        }
        else {
            // Resume requests permission only if face cam is not already running. A grant
            // re-enables it in OnFaceCamRecordingPermissions.
            if (CyMain.Prefs.IsRecordReplayEnabled() && CyMain.Prefs.IsRecordFaceCamEnabled() && !CyRecordingService.IsFaceCamEnabled()) {
                CyRecordingService.RequestFaceCamPermission();
            }
        }
    }

    public override void OnPress(UiWidget widget, bool isPressed)
    {
        if (CyMain.ScreenFilterController.IsFading()) {
            return;
        }

        if (isPressed) {
            OnPressStart(widget);
        }
    }

    public override void OnActivate()
    {
        CyRecordingService.RegisterFaceCamPermissionCallback(OnFaceCamRecordingPermissions);

        // Music
        CyMain.AudioController.PlayGameOverBgm();

        // ShowScore must run first, because it saves the new best time and tells which icon set to
        // show. The share-and-replay object appears only on a new record.
        var isNewRecord = ShowScore();

        if (isNewRecord)
        {
            // Replay/share icon should be visible
            _replayIconObject.SetActive(false);
            _shareAndReplayIconObject.SetActive(true);
        }
        else
        {
            // Replay icon should be visible
            _replayIconObject.SetActive(true);
            _shareAndReplayIconObject.SetActive(false);
        }

        if (CyPlayerMgr.LocalPlayer.IsUsingCustomModel) {
            // Report achievement to Game Center or whatever.
            CyMain.GameService.UnlockAchievement("BEAT_DRIFT_CUSTOM_MODEL_USED");
        }

        // Button icons
        RefreshIcons();

        // Clears the LEVEL_EFFECT pause flag and then switches the level effect to grayscale for
        // the result screen.
        CyMain.Unpause(CyPauseFlag.LEVEL_EFFECT);
        CyMain.LevelEffectController.ActivateGrayscale();

        // Same condition as on app resume, so face cam is restarted when the panel opens after a
        // run.
        if (CyMain.Prefs.IsRecordReplayEnabled() && CyMain.Prefs.IsRecordFaceCamEnabled() && !CyRecordingService.IsFaceCamEnabled()) {
            CyRecordingService.RequestFaceCamPermission();
        }
    }

    public override void OnDeactivate()
    {

        // Leaving the result screen clears the FRAME and MATRIX_RAIN pause flags.
        CyMain.Unpause(CyPauseFlag.FRAME);

        // External Services Stuff
        CyMain.Unpause(CyPauseFlag.MATRIX_RAIN);

        CyRecordingService.UnregisterFaceCamPermissionCallback(OnFaceCamRecordingPermissions);
    }

    public override void OnUpdate()
    {
        if (IsDialogOpen()) {
             return;
        }

        // Select always means retry, regardless of which widget is highlighted.
        if (CyUiUtil.CheckSelectButton()) {
            Retry();
        }
        if ((CyUiUtil.CheckBackButton() || CyUiUtil.CheckCancelButton()) && !CyMain.ScreenFilterController.IsFading()) {
            Back();
        }
    }

    // true if a dialog is being displayed.
    bool IsDialogOpen()
    {
        return _comingSoonDialog.IsVisible || _confirmDialog.IsVisible;
    }

    /// <summary>
    /// Unlike the options panel, a denial here only turns the pref off and saves it, and no dialog
    /// is shown. A grant starts face-cam capture directly.
    /// </summary>
    void OnFaceCamRecordingPermissions(bool isGranted)
    {
        if (isGranted) {
            CyRecordingService.EnableFaceCam();
        }
        else {
            // User did not grant permission. Turn off setting.
            CyMain.Prefs.SetRecordFaceCamEnabled(false);

            CyMain.Prefs.Save();
        }
    }

    void OnPressStart(UiWidget widget)
    {
        CyUiUtil.PlayWidgetPressAnimation(widget);

        // Retry and Back play their own sounds, and an available leaderboard opens with no click
        // sound, so sounds are played case by case.
        switch (widget.name) {
        case BUTTON_ID_RETRY:
            Retry();
            break;
        case BUTTON_ID_BACK:
            Back();
            break;
        case BUTTON_ID_ACHIEVEMENTS:
            if (CyMain.GameService.IsAvailable()) {
                var levelDesc = CyMain.LevelController.CurrentLevelDesc;
                // Leaderboards are keyed by the current level's id, the same id used when
                // ShowScore reports the score.
                CyMain.GameService.ShowLeaderboard(levelDesc.Id);
            }
            else {
                ACSoundMgr.PlaySoundClip("UIButtonForward");
                CyUiUtil.ShowSingleButtonDialog(
                    _comingSoonDialog,
                    "UNABLE TO CONNECT TO\nONLINE SERVICES.",
                    OnDialogOpen,
                    OnComingSoonDialogClose
                );
            }
            break;
        case BUTTON_ID_FACEBOOK:
            ACSoundMgr.PlaySoundClip("UIButtonForward");
            CyUiUtil.ShowConfirmFacebookPostDialog(
                _confirmDialog,
                OnDialogOpen,
                OnFacebookConfirmDialogClose
            );
            break;
        case BUTTON_ID_TWITTER:
            ACSoundMgr.PlaySoundClip("UIButtonForward");
            CyUiUtil.ShowConfirmTwitterPostDialog(
                _confirmDialog,
                OnDialogOpen,
                OnTwitterConfirmDialogClose
            );
            break;
        case BUTTON_ID_EVERYPLAYSHARE:

            // The 'Enable Replay' option needs to be on to show replay.
            if (CyMain.Prefs.IsRecordReplayEnabled()) {
                CyRecordingService.ShowLastRecording();
            }
            else {
                ACSoundMgr.PlaySoundClip("UIButtonForward");
                CyUiUtil.ShowSingleButtonDialog(
                    _comingSoonDialog,
                    "REPLAYS ARE DISABLED.\nSEE [3d9cca]OPTIONS[-] TO ENABLE.",
                    OnDialogOpen,
                    OnComingSoonDialogClose
                );
            }
            break;
        }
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
    /// Overload that matches the close-callback signature, used for the social-post failure dialog.
    /// The button name is ignored.
    /// </summary>
    void OnDialogClose(string buttonName)
    {
        OnDialogClose();
    }

    void OnComingSoonDialogClose(string buttonName)
    {
        OnDialogClose();
    }

    void OnFacebookConfirmDialogClose(string buttonName)
    {
        if (buttonName == "OK"){
           // do post thing
            var levelController = CyMain.LevelController;
            var levelDesc = levelController.CurrentLevelDesc;
            // Posts the stored best time, not this run's time. After ShowScore has run, that best
            // already includes this run if it set a record.
            var bestScore = CyMain.Prefs.GetLevelBestTime(levelDesc.Id);
            var levelHeader = CyMain.LevelController.CurrentLevelHeader;

            CyMain.SocialService.ReportScoreToFacebook(levelHeader.displayName, bestScore, OnSocialPostResult);
        }

        OnDialogClose();
    }

    void OnTwitterConfirmDialogClose(string buttonName)
    {
        // Only "OK" posts; any other button just closes the dialog.
        if (buttonName == "OK"){
            DoReportScoreToTwitter();
        }

        OnDialogClose();
    }

    void DoReportScoreToTwitter()
    {
        var levelController = CyMain.LevelController;
        var levelDesc = levelController.CurrentLevelDesc;
        var bestScore = CyMain.Prefs.GetLevelBestTime(levelDesc.Id);
        var levelHeader = CyMain.LevelController.CurrentLevelHeader;

        CyMain.SocialService.ReportScoreToTwitter(levelHeader.displayName, bestScore, OnSocialPostResult);
    }

    /// <summary>
    /// Failure reuses the coming-soon dialog to show the error. Success shows nothing.
    /// </summary>
    void OnSocialPostResult(bool isSuccess)
    {
        if (!isSuccess) {

            CyUiUtil.ShowSocialPostFailedDialog(
                _comingSoonDialog,
                OnDialogOpen,
                OnDialogClose
            );
        }
    }

    void Retry()
    {
        ACSoundMgr.PlaySoundClip("UIButtonForward");
        // The level is reloaded only in ToGameEnd, after the 0.2-second fade-out completes.
        CyMain.ScreenFilterController.FadeOut(0.2f, ToGameEnd);
    }

    void Back()
    {
        ACSoundMgr.PlaySoundClip("UIButtonBackward");
        CyMain.ScreenFilterController.FadeOut(0.2f, ToLevelSelectEnd);
    }

    // Returns true if new score is greater than previous score.
    bool ShowScore()
    {
        // Example: a stored best AsInt of 5000 and a run of 6200 gives 6200 > 5000, so the run is
        // saved and flagged as a new record. An equal run of 5000 is not a record.
        bool isNewRecord = false;

        CyLevelController levelController = CyMain.LevelController;
        CyLevelDesc levelDesc = levelController.CurrentLevelDesc;
        CyTimeScore bestScore = CyMain.Prefs.GetLevelBestTime(levelDesc.Id);
        CyTimeScore currentScore = levelController.ElapsedTime;

        if (currentScore.AsInt > bestScore.AsInt) {
            CyMain.Prefs.SetLevelBestTime(levelDesc.Id, currentScore);
            CyMain.Prefs.Save();
            isNewRecord = true;
        }

        // Report score to Game Center or whatever.
        CyMain.GameService.ReportScore(levelDesc.Id, currentScore);

        // Accomplishment Reporting..
        if (CyPlayerMgr.LocalPlayer.IsUsingCustomModel && currentScore.DidClearLevel) {
            CyMain.GameService.UnlockAchievement("BEAT_DRIFT_CLEAR_LEVEL_WITH_CUSTOM_MODEL");
        }

        // Send metadata to everyplay: level name and score.
        CyRecordingService.SetMetadata(CyMain.LevelController.CurrentLevelHeader.displayName, currentScore);

        // Update score text.
        _scoreLabel.text = currentScore.AsString;
        _levelLabel.text = levelController.CurrentLevelHeader.displayName;

        // Update New Record/Best Time label
        bestScore = CyMain.Prefs.GetLevelBestTime(levelDesc.Id);

        if (isNewRecord) {
            _bestTimeStaticLabel.gameObject.SetActive(false);
            _bestTimeLabel.gameObject.SetActive(false);
            _newRecordLabel.gameObject.SetActive(true);
        }
        else {
            _bestTimeStaticLabel.gameObject.SetActive(true);
            _bestTimeLabel.gameObject.SetActive(true);
            _bestTimeLabel.text = bestScore.AsString;
            _newRecordLabel.gameObject.SetActive(false);
        }

        // Progress label
        CyUiUtil.ShowProgressLabel(bestScore, _progressLabel);

        return isNewRecord;
    }

    void RefreshIcons()
    {
        CyUiUtil.SetLeaderboardIcon(_gameCenterIconeSprite);
    }

    void ToGameEnd()
    {
        // The current level is reloaded before the switch, so Panel-GameMode starts on a fresh
        // copy of the same level.
        CyMain.LevelController.ReloadLevel();
        OwnerManager.ChangeCurrentPanel("Panel-GameMode");
    }

    void ToLevelSelectEnd()
    {
        OwnerManager.ChangeCurrentPanel("Panel-LevelSelect");
    }

}
