/*
 * Shows the credits level behind a fade-in and returns to the main panel on a back or cancel input
 * or on a press of the back button. Activation loads and starts the credits level, lets input
 * through while keeping the player paused, and shows the local player's model and trail. Leaving
 * the panel pauses input again. Presses and back inputs are dropped while the screen filter is
 * fading.
 */
using UnityEngine;

// "Credits" panel
public class CyUiPanelCredit : Uzu.UiPanel
{
	private const string BUTTON_ID_BACK = "Button-Back";

	public CyUiPanelCredit()
	{
	}

	public override void OnActivate()
	{
		CyMain.ScreenFilterController.FadeIn(0.2f);

		CyMain.LevelController.LoadLevel(CyLevels.CREDITS, CyPhaseId.PHASE_1);
		CyMain.LevelController.StartLevel();
        CyMain.LevelController.LoadMenuBlockConfig();
        
		CyMain.Unpause(CyPauseFlag.INPUT);
		CyMain.Pause(CyPauseFlag.PLAYER);

        CyPlayerMgr.LocalPlayer.SetModelVisibility(true);
		CyPlayerMgr.LocalPlayer.SetTrailEffectVisibility(true);
	}

	public override void OnDeactivate()
	{
		CyMain.Pause(CyPauseFlag.INPUT);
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
			case BUTTON_ID_BACK:
				BackToMainMenu();
				break;
		}
	}
	
	private void BackToMainMenu()
	{
		ACSoundMgr.PlaySoundClip("UIButtonBackward", false);

		// The panel switch is not made here; ToMainMenuEnd is handed to the fade-out and does it.
		CyMain.ScreenFilterController.FadeOut(0.2f, ToMainMenuEnd);
	}

	private void ToMainMenuEnd()
	{
		OwnerManager.ChangeCurrentPanel("Panel-Main");
	}
}
