/*
 * Exercises the options panel: the labels of its toggles and the prefs behind them across a
 * Restart, the dialog that resets best times, the rotation icon's animation and its effect on
 * steering in play, the dialogs for unsupported recording, and the ways back. RotationIcon reads
 * the options panel's _rotationIconLeft sprite, so it is only called while that panel is in the
 * scene.
 */
using UnityEngine;
using Xunit;

public class OptionsTests : GameTest
{
    private static UISprite RotationIcon()
    {
        return (UISprite)SceneKit.Get(Object.FindObjectsOfType<CyUiPanelOptions>()[0], "_rotationIconLeft");
    }

    [Fact]
    public void TogglesChangeTheirTextAndControlsAndSoundOutlastARestart()
    {
        // In a fresh prefs folder the controls are normal, sound is on and the display is
        // fullscreen; Controls is the selected item.
        string screen = Run("press Button-Options");
        Assert.Contains("label: > CONTROLS: NORMAL", screen);
        Assert.Contains("label: SOUND: ON", screen);
        Assert.Contains("label: DISPLAY: FULLSCREEN", screen);

        Assert.Contains("label: > CONTROLS: INVERTED", Run("press Button-Controls"));
        Assert.Contains("label: SOUND: OFF", Run("press Button-Sound"));
        // The Sound toggle mutes the sound manager at once, not just the label.
        Assert.True(ACSoundMgr.IsMute);
        // The display is toggled back before the restart, so only controls and sound are checked
        // after it.
        Assert.Contains("label: DISPLAY: WINDOWED", Run("press Button-Display"));
        Assert.Contains("label: DISPLAY: FULLSCREEN", Run("press Button-Display"));

        // Restart keeps DataPath, so the saved prefs load and the mute applies before any panel
        // opens.
        Restart();
        Assert.True(ACSoundMgr.IsMute);
        screen = Run("press Button-Options");
        Assert.Contains("label: > CONTROLS: INVERTED", screen);
        Assert.Contains("label: SOUND: OFF", screen);
        Assert.Contains("label: SOUND: ON", Run("press Button-Sound"));
        Assert.False(ACSoundMgr.IsMute);
    }

    /// <summary>
    /// The expected value "KEPT" stands for the best time saved before the dialog opens.
    /// </summary>
    [Theory]
    [InlineData("press Button-Yes", "-")]
    [InlineData("press Button-No", "KEPT")]
    [InlineData("key Escape", "KEPT")]
    public void ResetDialogClearsBestTimesOnlyOnOk(string answer, string expected)
    {
        // Dying in level 0 saves a best time; Back returns to level select.
        Run("press Button-Play", "key Return", "wait 8", "press Button-Back");
        string best = CyMain.Prefs.GetLevelBestTime("LEVEL_0").AsString;
        // A real saved time makes the kept case differ from the cleared one.
        Assert.NotEqual("0.00", best);

        // Escape goes from level select to the main menu on the way to the options.
        string screen = Run("key Escape", "press Button-Options", "press Button-Reset");
        Assert.Contains("dialog: RESET THE BEST TIMES / OF ALL LEVELS?", screen);
        screen = Run(answer);
        Assert.Contains("panel: Panel-Options", screen);
        Assert.DoesNotContain("dialog:", screen);

        screen = Run("key Escape", "press Button-Play");
        Assert.Contains("label: GENESIS\nlabel: BEST TIME\nlabel: " + (expected == "-" ? "-" : best) + "\n", screen);
    }

    // Normal steering is checked in play; inverted controls turn the other way.
    [Fact]
    public void SteeringInPlayFollowsTheControlsPref()
    {
        // After 0.15 s the icon has grown past 1.3; half a second later it is back to 1 within
        // three decimals.
        Run("press Button-Options", "press Button-Controls", "wait 0.15");
        // The rotation icons grow, then shrink back.
        Assert.True(RotationIcon().cachedTransform.localScale.x > 1.3f);
        Run("wait 0.5");
        Assert.Equal(1f, RotationIcon().cachedTransform.localScale.x, 3);
        Assert.Equal("icon_rotate_right", RotationIcon().spriteName);
        // Escape to the main menu, Play to level select, Play to start the level, then half a
        // second before steering.
        Run("key Escape", "press Button-Play", "press Button-Play", "wait 0.5");
        float before = CyPlayerMgr.LocalPlayer.CurrentAngle;
        Run("hold RightArrow 0.3", "wait 0.3");
        // DeltaAngle gives the signed shortest difference in the range -180 to 180, so a wrap past
        // 0 or 360 cannot hide the direction; with inverted controls, RightArrow must turn the
        // angle down by more than 10.
        float turn = Mathf.DeltaAngle(before, CyPlayerMgr.LocalPlayer.CurrentAngle);
        Assert.True(turn < -10f, "turned " + turn);
    }

    [Theory]
    [InlineData("Button-RecordReplays", "REPLAYS ARE NOT SUPPORTED / ON YOUR DEVICE.")]
    [InlineData("Button-RecordFaceCam", "FACECAM RECORDING IS / NOT SUPPORTED ON YOUR DEVICE.")]
    public void RecordingButtonsShowNotSupportedClosedByTheirButton(string button, string text)
    {
        // Both recording buttons open a dialog with only OK, and neither recording pref is turned
        // on.
        string screen = Run("press Button-Options", "press " + button);
        Assert.Contains("dialog: " + text, screen);
        Assert.Contains("dialog buttons: > Button-Yes (OK)", screen);
        Assert.DoesNotContain("dialog:", Run("press Button-Yes"));
        Assert.False(CyMain.Prefs.IsRecordReplayEnabled() || CyMain.Prefs.IsRecordFaceCamEnabled());
        if (button != "Button-RecordReplays")
        {
            return;
        }

        // Again with the select key: the dialog stays open until its own button is chosen.
        screen = Run("key DownArrow", "key DownArrow", "key Return");
        Assert.Contains("dialog: REPLAYS ARE NOT SUPPORTED / ON YOUR DEVICE.", screen);
        // Return presses the dialog's only button, OK, which closes it.
        Assert.DoesNotContain("dialog:", Run("key Return"));
    }

    [Theory]
    [InlineData("key Backspace")]
    [InlineData("press Button-Back")]
    public void BackReturnsToTheMainMenu(string command)
    {
        // Backspace and Back both leave the options for the main menu.
        Assert.Contains("panel: Panel-Main", Run("press Button-Options", command));
    }
}
