/*
 * Runs the main menu panel: activating it fades in, starts menu music, loads the main menu level
 * and hands the player and camera to their simple menu components with an FOV pulse, and
 * deactivating it hands them back. Touch presses and controller select both go through
 * OnPressStart, which acts on the widget's name. Panel changes fade the screen out first and
 * switch panels in the fade's completion callback. The quit, rate and coming-soon dialogs report
 * opening and closing to the nav helper, and OnUpdate takes no input while one is visible. Game
 * service authentication runs on initialize and on resume, and its callback refreshes the
 * leaderboard icon.
 */
using UnityEngine;
using Uzu;

public class CyUiPanelMain : UiPanel
{
	//////////////////////////////////////////////////////////////////////////////
	// CONST

	private const string BUTTON_ID_ACHIEVEMENTS = "Button-Achievements";
	/// <summary>
	/// These strings are matched exactly against widget.name in OnPressStart, so they must equal
	/// the button object names in the scene.
	/// </summary>
	private const string BUTTON_ID_CREDITS = "Button-Credits";
	private const string BUTTON_ID_FEEDBACK = "Button-Feedback";
	private const string BUTTON_ID_PLAY = "Button-Play";
	private const string BUTTON_ID_RATE = "Button-Rate";

	private const string BUTTON_ID_EVERYPLAY = "Button-EveryPlayWatch";

	private const string BUTTON_ID_DEBUG_OPTIONS = "Button-DebugOptions";

	private const string BUTTON_ID_OPTIONS = "Button-Options";	

	private const string BUTTON_ID_INSTRUCTIONS = "Button-Instructions";

	private const string BUTTON_ID_EDITOR = "Button-Editor";

	private const string BUTTON_ID_IN_APP = "Button-InApp";

	/// <summary>
	/// Passed to EnableFOVPulse in OnActivate in this order: base FOV, scale factor, time scale.
	/// </summary>
	public const float	CAMERA_BASE_FOV = 80.0f;
	public const float CAMERA_SCALE_FACTOR = 1.2f;
	public const int CAMERA_TIME_SCALE = 16;

	//////////////////////////////////////////////////////////////////////////////
	// MEMBER FIELDS

	[SerializeField]
	private UISprite _gameCenterIconSprite;
	[SerializeField]
	private CySimpleCamera _camera;
	[SerializeField]
	private CySimplePlayer _player;
	[SerializeField]
	private CyUiDialogBox2 _quitDialog;
	[SerializeField]
	private CyUiDialogBox2 _comingSoonDialog;

	private CyUiNavHelper _navHelper;

	/// <summary>
	/// Set in OnInitialize and cleared by the first OnActivate, so the rate prompt check runs once
	/// per initialize, not on every return to the menu.
	/// </summary>
	private bool _isFirstDisplay;
	/// <summary>
	/// Set in OnActivate and consumed by the next OnUpdate that finds no dialog open.
	/// </summary>
	private bool _isRatePromptPending;

	//////////////////////////////////////////////////////////////////////////////
	// MEMBER METHODS

	///////////////////////////////////////
	// Core Methods

	void OnApplicationPause(bool pauseStatus)
	{
		// If we're resuming the app from the background, then refresh the icons,
		// and re-authenticate ourselves as the player (as the cloud server might 
		// have just come back online, whereas it wasn't prior).
		if (!pauseStatus)
		{
			RefreshIcons();
			CyMain.GameService.Authenticate(this.OnAuthentication);
		}
	}

	public override void OnInitialize ()
	{
		// Authenticate with the online service.			
		CyMain.GameService.Authenticate(this.OnAuthentication);

		if (CyApp.UseSocialServices)
			CyMain.SocialService.Authenticate();

		_isFirstDisplay = true;
	}

	protected override void Awake()
	{
		base.Awake();
		// Created here because OnUpdate and every dialog callback use it.
		_navHelper = new CyUiNavHelper(this.gameObject);
	}

	private void OnAuthentication(bool success)
	{
		RefreshIcons();
	}

	public override void OnPress(UiWidget widget, bool isPressed)
	{
		// While a fade runs, presses are ignored, so a second panel change can't start until the
		// current fade finishes.
		if (CyMain.ScreenFilterController.IsFading())
			return;

		// Only the press-down acts; the release is ignored.
		if (isPressed)
			OnPressStart(widget);
	}

	public override void OnActivate ()
	{
		CyMain.ScreenFilterController.FadeIn(0.2f);
		CyMain.AudioController.PlayMenuBgm();
		RefreshIcons();

		CyMain.LevelController.LoadLevel(CyLevels.MAIN_MENU, CyPhaseId.PHASE_1);
		CyMain.LevelController.LoadMenuBlockConfig();
		EnableSimplePlayer(_player, _camera, true);
		_player.Reset();

		_camera.DoImmediatePositionSnap = true;
		_camera.AutoRotate = true;
		_camera.EnableFOVPulse(CAMERA_BASE_FOV, CAMERA_SCALE_FACTOR, CAMERA_TIME_SCALE);

		CyPlayerMgr.LocalPlayer.SetModelVisibility(false);
		CyPlayerMgr.LocalPlayer.SetTrailEffectVisibility(false);

		// The startup count must equal the constant exactly, so only that one launch prompts and
		// later launches don't.
		if (_isFirstDisplay)
		{
			_isFirstDisplay = false;
			// The prompt waits for OnUpdate, when the window's nav group has started and has a
			// selection for the dialog to restore on close.
			_isRatePromptPending = (CyMain.Prefs.GetAppStartupCount() == CyApp.STARTUP_COUNT_UNTIL_RATE_PROMPT);
		}

		if (CyRecordingService.IsFaceCamEnabled())
		{
			CyRecordingService.DisableFaceCam();
		}
	}

	public override void OnDeactivate()
	{
		_camera.DisableFOVPulse();
		_camera.AutoRotate = false;
		EnableSimplePlayer(_player, _camera, false);		
	}

	/// <summary>
	/// Switches the simple and full components on each object to opposite states. The player's
	/// object must have a CyPlayer and the camera's a CyFollowCamera, or the enabled assignment
	/// throws on a null reference.
	/// </summary>
	public static void EnableSimplePlayer(CySimplePlayer player, CySimpleCamera camera, bool isEnabled)
	{
		player.enabled = isEnabled;
		CyPlayer cyPlayer = player.gameObject.GetComponent<CyPlayer>();
		cyPlayer.enabled = !isEnabled;

		camera.enabled = isEnabled;
		CyFollowCamera cyCamera = camera.gameObject.GetComponent<CyFollowCamera>();
		cyCamera.enabled = !isEnabled;
	}

	private void OnPressStart(UiWidget widget)
	{
		CyUiUtil.PlayWidgetPressAnimation(widget);

		// A name with no matching case only gets the press animation.
		switch (widget.name)
		{
		case BUTTON_ID_OPTIONS:
			ChangePanel(this.ToOptionsEnd);
			break;
		case BUTTON_ID_CREDITS:
			ChangePanel(this.ToCreditsEnd);
			break;
		case BUTTON_ID_PLAY:
            ChangePanel(this.ToLevelSelectEnd);
			break;
		case BUTTON_ID_ACHIEVEMENTS:
			// Without the service, a single-button dialog is shown in place of the achievements
			// view.
			if (CyMain.GameService.IsAvailable())
				CyMain.GameService.ShowAchievements();
			else
			{
				ACSoundMgr.PlaySoundClip("UIButtonForward", false, 0f);
				CyUiUtil.ShowSingleButtonDialog(_comingSoonDialog,
					"UNABLE TO CONNECT TO\nONLINE SERVICES.",
					this.OnDialogOpen, this.OnComingSoonDialogClose);
			}
			break;
		case BUTTON_ID_FEEDBACK:
			Debug.LogWarning("No feedback email support.");
			break;
		case BUTTON_ID_EDITOR:
			ChangePanel(this.ToEditorSelectEnd);
			break;
		case BUTTON_ID_RATE:
			CyUiUtil.ShowRatingView();
			break;
		case BUTTON_ID_EVERYPLAY:
			CyRecordingService.ShowGameChannel();
			break;
		case BUTTON_ID_INSTRUCTIONS:
			ChangePanel(this.ToInstructionsEnd);
			break;
		case BUTTON_ID_DEBUG_OPTIONS:
			ChangePanel(this.ToDebugOptionsEnd);
			break;
		case BUTTON_ID_IN_APP:
			ChangePanel(this.ToInAppEnd);
			break;
		}
	}

	public override void OnUpdate()
	{
		// While either dialog shows, nothing here runs, so navigation and back input stay with the
		// dialog and a second dialog can't stack on it.
		if (IsDialogOpen())
			return;

		if (_isRatePromptPending)
		{
			// Cleared before showing so the prompt appears once. The return skips select and back
			// handling for this frame.
			_isRatePromptPending = false;
			CyUiUtil.ShowRateAppDialog(_quitDialog, this.OnDialogOpen, this.OnRateDialogClose);
			return;
		}

		if (CyUiUtil.CheckSelectButton())
		{
			// Select can fire with nothing selected, hence the null check.
			UiWidget widget = CyUiUtil.GetSelectedWidget(_navHelper.MainWindowNavGroup);

			if (widget != null)
			{
				OnPressStart(widget);
			}
		}

		if (CyUiUtil.CheckBackButton() || CyUiUtil.CheckCancelButton())
		{
			ACSoundMgr.PlaySoundClip("UIButtonBackward", false, 0f);
			// Shares _quitDialog with the rate prompt. The IsDialogOpen check above keeps the two
			// from overlapping.
			CyUiUtil.ShowQuitAppDialog(_quitDialog, this.OnDialogOpen, this.OnQuitDialogClose);
		}
	}

	///////////////////////////////////////
	// Misc Methods

	private void RefreshIcons()
	{
		CyUiUtil.SetLeaderboardIcon(_gameCenterIconSprite);
	}

	private bool IsDialogOpen()
	{
		return _quitDialog.IsVisible || _comingSoonDialog.IsVisible;
	}

	private void OnDialogOpen()
	{
		_navHelper.OnDialogOpened();
	}

	private void OnDialogClose()
	{
		_navHelper.OnDialogClosed();
	}

	private void OnComingSoonDialogClose(string buttonName)
	{
		OnDialogClose();
	}

	private void OnRateDialogClose(string buttonName)
	{
		// Only the rate button opens the rating view; any other button just closes.
		if (buttonName == CyUiUtil.RATE_BUTTON_TEXT)
		{
			CyUiUtil.ShowRatingView();
		}

		OnDialogClose();
	}

	private void OnQuitDialogClose(string buttonName)
	{
		// The literal must match the quit dialog's button text, or quitting never happens.
		if (buttonName == "YES")
			Application.Quit();

		OnDialogClose();
	}

	/// <summary>
	/// Sound plays at once. The panel switch waits for the 0.2 second fade out to complete.
	/// </summary>
	private void ChangePanel(System.Action onCompleteCallback)
	{
		ACSoundMgr.PlaySoundClip("UIButtonForward", false, 0f);
		CyMain.ScreenFilterController.FadeOut(0.2f, onCompleteCallback);
	}

	private void ToLevelSelectEnd()
	{
		// These names must match panels registered with OwnerManager.
		OwnerManager.ChangeCurrentPanel("Panel-LevelSelect");
	}
	
	private void ToCreditsEnd()
	{
		OwnerManager.ChangeCurrentPanel("Panel-Credit");
	}

	private void ToInstructionsEnd()
	{
		OwnerManager.ChangeCurrentPanel("Panel-Instructions");
	}

	private void ToEditorSelectEnd()
	{
		OwnerManager.ChangeCurrentPanel("Panel-EditorSelect");
	}

	private void ToDebugOptionsEnd()
	{
		OwnerManager.ChangeCurrentPanel("Panel-DebugOptions");
	}

	private void ToInAppEnd()
	{
		OwnerManager.ChangeCurrentPanel("Panel-InApp");
	}

	private void ToOptionsEnd()
	{
		OwnerManager.ChangeCurrentPanel("Panel-Options");
	}
}
