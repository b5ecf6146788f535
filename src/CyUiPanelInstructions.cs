/*
 * Runs an instructions screen that shows the main-menu level behind it, with the simple player and
 * an auto-rotating, FOV-pulsing camera. OnActivate fades the screen in, loads the main menu level
 * and its block config, and swaps in the simple player and camera; OnDeactivate stops the pulse
 * and rotation and swaps them back. The Back button and the back/cancel input both go through
 * BackToMainMenu, which fades out and changes to "Panel-Main" only in the fade-out callback. Input
 * is ignored while a fade runs, so a second request cannot start another fade-out.
 */
using UnityEngine;
using Uzu;

public class CyUiPanelInstructions : UiPanel
{
    // ------------------------------------------------------------------------
    // CONSTANTS
    // ------------------------------------------------------------------------
    const string BUTTON_ID_BACK = "Button-Back";

    // ------------------------------------------------------------------------
    // INSPECTOR REFERENCES
    // ------------------------------------------------------------------------
    [SerializeField]
    private CySimpleCamera _camera;

    [SerializeField]
    private CySimplePlayer _player;

    // ------------------------------------------------------------------------
    // METHODS
    // ------------------------------------------------------------------------
    #region Panel Life Cycle
    //
    // lifecycle
    //
    public override void OnActivate()
    {
        CyMain.ScreenFilterController.FadeIn (0.2f);

        // load main menu level 
        CyMain.LevelController.LoadLevel(CyLevels.MAIN_MENU, CyPhaseId.PHASE_1);
        CyMain.LevelController.LoadMenuBlockConfig();

        CyUiPanelMain.EnableSimplePlayer(_player, _camera, true);
        _player.Reset ();
        _camera.DoImmediatePositionSnap = true;
        _camera.AutoRotate = true;
        _camera.EnableFOVPulse(CyUiPanelMain.CAMERA_BASE_FOV, CyUiPanelMain.CAMERA_SCALE_FACTOR, CyUiPanelMain.CAMERA_TIME_SCALE);
        // The local player's model and trail are hidden on this screen.
        CyPlayerMgr.LocalPlayer.SetModelVisibility(false);
        CyPlayerMgr.LocalPlayer.SetTrailEffectVisibility(false);
    }    

    //
    // lifecycle
    //
    public override void OnDeactivate()
    {
        _camera.DisableFOVPulse();
        _camera.AutoRotate = false;
        CyUiPanelMain.EnableSimplePlayer(_player, _camera, false);
    }

    #endregion // Panel Life Cycle
    #region Events Handler

    public override void OnPress (UiWidget widget, bool isPressed)
    {
        // Dropping presses during a fade keeps a press from starting a second FadeOut while one is
        // still running.
        if (CyMain.ScreenFilterController.IsFading())
        {
            return;
        }

        if (isPressed)
        {
            OnPressStart (widget);
        }
    }

    private void OnPressStart (UiWidget widget)
    {
        CyUiUtil.PlayWidgetPressAnimation (widget);

        // Cases match the widget's name, so the scene object must be named exactly "Button-Back"
        // for this case to fire.
        switch (widget.name)
        {
        case BUTTON_ID_BACK:
            BackToMainMenu ();
            break;
        }
    }
    #endregion // Event Handler

    #region Game Loop

    public override void OnUpdate ()
    {
        if ((CyUiUtil.CheckBackButton () || CyUiUtil.CheckCancelButton ()) && !CyMain.ScreenFilterController.IsFading ())
        {
            BackToMainMenu ();
        }
    }
    #endregion // Game Loop

    #region Helper Method

    private void BackToMainMenu()
    {
        ACSoundMgr.PlaySoundClip("UIButtonBackward");
        // The panel switch waits for ToMainMenuEnd, which runs once the 0.2-second fade-out
        // completes.
        CyMain.ScreenFilterController.FadeOut(0.2f, ToMainMenuEnd);
    }
    #endregion // Helper Method

    #region Callback

    private void ToMainMenuEnd()
    {
        OwnerManager.ChangeCurrentPanel ("Panel-Main");
    }
    #endregion // Callback
}
