/*
 * Lets the player toggle the god mode, frame-rate and performance-view debug preferences and reset
 * the app startup count, saving each change to prefs at once. Each change is followed by
 * RefreshIcons, which rewrites the labels from the stored prefs rather than from local state, so
 * the labels show what was saved. A back input or the back button fades out and then switches to
 * the main panel. Presses are dropped during a fade.
 */
using System;
using UnityEngine;

// "Options" panel
public class CyUiPanelDebugOptions : Uzu.UiPanel
{
	private const string BUTTON_BACK = "Button-Back";
	private const string BUTTON_GODMODE = "GodModeButton";
	private const string BUTTON_FPS = "FpsButton";
	private const string BUTTON_PERFVIEW = "PerfViewButton";
	private const string BUTTON_RESET_APP_STARTUP_COUNT = "AppStartupCountButton";

	[SerializeField] private UILabel _godModeLabel;
	[SerializeField] private UILabel _fpsLabel;
	[SerializeField] private UILabel _perfViewLabel;
	[SerializeField] private UILabel _appStartupCountLabel;

	public CyUiPanelDebugOptions()
	{
	}

	public override void OnActivate()
	{
		CyMain.ScreenFilterController.FadeIn(0.2f);
		RefreshIcons();
	}

	public override void OnUpdate()
	{
		if ((CyUiUtil.CheckBackButton() || CyUiUtil.CheckCancelButton()) && !CyMain.ScreenFilterController.IsFading())
		{
			BackToMainMenu();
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

	private void OnPressStart(Uzu.UiWidget widget)
	{
		CyUiUtil.PlayWidgetPressAnimation(widget);

		switch (widget.name)
		{
			case BUTTON_BACK:
				BackToMainMenu();
				break;
			case BUTTON_GODMODE:
				// Reads the stored value and writes its inverse, so each press flips the setting;
				// Save comes before the redraw so the label shows the persisted value.
				bool isGodModeEnabled = !CyMain.Prefs.DEBUG_IsGodModeEnabled();
				CyMain.Prefs.DEBUG_SetGodModeEnabled(isGodModeEnabled);
				CyMain.Prefs.Save();
				this.RefreshIcons();
				break;
			case BUTTON_FPS:
				bool isFpsEnabled = !CyMain.Prefs.DEBUG_IsFpsEnabled();
				CyMain.Prefs.DEBUG_SetFpsEnabled(isFpsEnabled);
				CyMain.Prefs.Save();
				this.RefreshIcons();
				break;
			case BUTTON_PERFVIEW:
				bool isPerfViewEnabled = !CyMain.Prefs.DEBUG_IsPerfViewEnabled();
				CyMain.Prefs.DEBUG_SetPerfViewEnabled(isPerfViewEnabled);
				CyMain.Prefs.Save();
				this.RefreshIcons();
				break;
			case BUTTON_RESET_APP_STARTUP_COUNT:
				CyMain.Prefs.DEBUG_ResetAppStartupCount();
				CyMain.Prefs.Save();
				this.RefreshIcons();
				break;
		}
	}

	private void BackToMainMenu()
	{
		ACSoundMgr.PlaySoundClip("UIButtonBackward", false);

		CyMain.ScreenFilterController.FadeOut(0.2f, ToMainMenuEnd);
	}

	private String GetButtonStateStr(bool state)
	{
		return state ? "Enabled" : "Disabled";
	}

	/// <summary>
	/// Runs on activation and after every change, reading each value back from prefs; the startup
	/// count is shown in parentheses, e.g. a count of 3 appears as (3).
	/// </summary>
	private void RefreshIcons()
	{
		this._godModeLabel.text = GetButtonStateStr(CyMain.Prefs.DEBUG_IsGodModeEnabled());
		this._fpsLabel.text = GetButtonStateStr(CyMain.Prefs.DEBUG_IsFpsEnabled());
		this._perfViewLabel.text = GetButtonStateStr(CyMain.Prefs.DEBUG_IsPerfViewEnabled());
		this._appStartupCountLabel.text = "(" + CyMain.Prefs.GetAppStartupCount() + ")";
	}

	private void ToMainMenuEnd()
	{
		OwnerManager.ChangeCurrentPanel("Panel-Main");
	}
}
