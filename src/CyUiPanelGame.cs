using UnityEngine;

// "Game" panel: the level is played while this panel is up.
public class CyUiPanelGame : Uzu.UiPanel
{
	private const string BUTTON_ID_BACK = "Button-Back";

	/// <summary>
	/// Cleared from the player's death until the next activation, so the run cannot be left while
	/// the results screen is on its way.
	/// </summary>
	private bool _isBackButtonEnabled;

	// Shows the level's name, faded out by its CyFadingLabel after the start.
	[SerializeField]
	private UILabel _levelNameLabel;

	/// <summary>
	/// Level select or a retry has already loaded the level at PHASE_1; this starts it with the
	/// music and hands control to the player.
	/// </summary>
	public override void OnActivate()
	{
		// The fade-in also clears the fade-out callback that brought the game here.
		CyMain.ScreenFilterController.FadeIn(0.2f);
		_levelNameLabel.text = CyMain.LevelController.CurrentLevelHeader.displayName;

		CyMain.LevelController.LoadGameBlockConfig();
		// The music restarts first, because the player's position and the camera rotator follow its
		// elapsed time from StartLevel on.
		CyMain.AudioController.PlayLevelBgm();
		CyMain.LevelController.StartLevel();

		CyMain.Unpause(CyPauseFlag.INPUT);
		CyMain.Unpause(CyPauseFlag.PLAYER);

		// The previous death (or the menus) hid them.
		CyPlayerMgr.LocalPlayer.SetModelVisibility(true);
		CyPlayerMgr.LocalPlayer.SetTrailEffectVisibility(true);

		_isBackButtonEnabled = true;

		if (CyMain.Prefs.IsRecordReplayEnabled())
		{
			CyRecordingService.StartRecording();
		}
	}

	public override void OnDeactivate()
	{
		// Back to the menu state, where only the menus read input.
		CyMain.Pause(CyPauseFlag.INPUT);

		if (CyRecordingService.IsRecording)
		{
			CyRecordingService.StopRecording();
		}
	}

	public override void OnUpdate()
	{
		if (CyUiUtil.CheckBackButton() || CyUiUtil.CheckCancelButton())
		{
			BackToLevelSelect();
		}
	}

	public override void OnPress(Uzu.UiWidget widget, bool isPressed)
	{
		if (CyMain.ScreenFilterController.IsFading())
		{
			return;
		}

		if (isPressed)
		{
			this.OnPressStart(widget);
		}
	}

	/// <summary>
	/// Called by the level controller while the player dies.
	/// </summary>
	public void DisableBackButton()
	{
		_isBackButtonEnabled = false;
	}

	/// <summary>
	/// Called by the level controller once the death delay is over. The results are shown over the
	/// frozen game at once: the results panel does not fade in, so a fade-out here would never be
	/// cleared.
	/// </summary>
	public void ShowResultsScreen()
	{
		OwnerManager.ChangeCurrentPanel("Panel-Result");
	}

	private void OnPressStart(Uzu.UiWidget widget)
	{
		CyUiUtil.PlayWidgetPressAnimation(widget);

		switch (widget.name)
		{
			case BUTTON_ID_BACK:
				BackToLevelSelect();
				break;
		}
	}

	private void BackToLevelSelect()
	{
		if (!_isBackButtonEnabled || CyMain.ScreenFilterController.IsFading())
		{
			return;
		}
		_isBackButtonEnabled = false;

		// The player holds still during the fade-out, so it cannot die on the way out.
		CyMain.Pause(CyPauseFlag.PLAYER);

		ACSoundMgr.PlaySoundClip("UIButtonBackward", false);
		CyMain.ScreenFilterController.FadeOut(0.2f, ToLevelSelectEnd);
	}

	private void ToLevelSelectEnd()
	{
		OwnerManager.ChangeCurrentPanel("Panel-LevelSelect");
	}
}
