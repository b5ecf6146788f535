/*
 * Drives the level select panel with the host's text commands and checks the printed screen, the
 * level controller's current header and the prefs. Each test starts at the main menu of a new game
 * in an empty prefs folder. The helpers read the selected level's name and the first demo player
 * in the scene, and SceneKit.Get reads a panel's named member so the rotation icon's sprite can be
 * checked.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelSelectTests : GameTest
{
    /// <summary>
    /// Reads the selection from the controller's header instead of parsing the screen.
    /// </summary>
    private static string LevelName()
    {
        return CyMain.LevelController.CurrentLevelHeader.displayName;
    }

    /// <summary>
    /// Index 0 throws if the scene holds no demo player.
    /// </summary>
    private static CySimplePlayer DemoPlayer()
    {
        return Object.FindObjectsOfType<CySimplePlayer>()[0];
    }

    [Fact]
    public void BrowsesWrapsRepeatsAndShowsTheAchievementsDialog()
    {
        // Play opens level select on the first level, GENESIS, with its music.
        string screen = Run("press Button-Play");
        Assert.Contains("panel: Panel-LevelSelect", screen);
        Assert.Contains("label: GENESIS", screen);
        Assert.Contains("music: Level0", screen);

        Assert.Contains("label: AWAKEN", Run("key RightArrow"));
        // From AWAKEN, five more RightArrows go through indexes 2, 3, 4, 5 and then 0, so there
        // are six levels and the list wraps after the last.
        screen = Run("key RightArrow", "key RightArrow", "key RightArrow", "key RightArrow", "key RightArrow");
        Assert.Contains("label: GENESIS", screen);

        // Held for a second: the press and four repeats 0.2 s apart.
        Assert.Contains("label: INTANGIBLE", Run("hold RightArrow 1", "wait 0.3"));

        // Achievements has no online service to reach, so it opens a dialog, and Yes closes it.
        screen = Run("press Button-Achievements");
        Assert.Contains("dialog: UNABLE TO CONNECT TO / ONLINE SERVICES.", screen);
        Assert.DoesNotContain("dialog:", Run("press Button-Yes"));
    }

    [Fact]
    public void ButtonsStepAndWrapAtBothEnds()
    {
        Run("press Button-Play");
        Assert.Equal("GENESIS", LevelName());
        // Left from the first level wraps to the last one, and Right wraps back.
        Run("press Button-Left");
        Assert.Equal("INTANGIBLE", LevelName());
        Run("press Button-Right");
        Assert.Equal("GENESIS", LevelName());
    }

    /// <summary>
    /// Inverted controls make RightArrow step backwards, from GENESIS to the last level, and turn
    /// the demo player to 315 instead of 135.
    /// </summary>
    [Theory]
    [InlineData(false, "AWAKEN", 135f)]
    [InlineData(true, "INTANGIBLE", 315f)]
    public void RightStepsAndTurnsTheDemoPlayerByTheControlsPref(bool inverted, string level, float angle)
    {
        if (inverted)
        {
            // Controls flips the pref, and Escape goes back to the main menu before Play.
            Run("press Button-Options", "press Button-Controls", "key Escape");
        }
        Run("press Button-Play", "key RightArrow", "wait 0.5");
        Assert.Equal(level, LevelName());
        // The angle is compared to one decimal place; the half-second wait lets the turn finish.
        Assert.Equal(angle, DemoPlayer().CurrentAngle, 1);

        UISprite left = (UISprite)SceneKit.Get(Object.FindObjectsOfType<CyUiPanelLevelSelect>()[0], "_rotationIconLeft");
        Assert.Equal(inverted ? "icon_rotate_right" : "icon_rotate_left", left.spriteName);
    }

    [Fact]
    public void ShowsTheSavedBestTimeAndTheDifficulty()
    {
        // Return starts the shown level, and eight seconds covers the death and the results, which
        // save a best time.
        string screen = Run("press Button-Play", "key Return", "wait 8");
        Assert.Contains("panel: Panel-Result", screen);
        string best = CyMain.Prefs.GetLevelBestTime("LEVEL_0").AsString;

        screen = Run("press Button-Back");
        // The level select prints the name, the caption and the time on consecutive lines.
        Assert.Contains("label: GENESIS\nlabel: BEST TIME\nlabel: " + best + "\n", screen);
        Assert.DoesNotContain("label: -\n", screen);

        CyUiDifficultyDisplay display = Object.FindObjectsOfType<CyUiDifficultyDisplay>()[0];
        UISprite[] sprites = (UISprite[])SceneKit.Get(display, "_sprites");
        int lit = sprites.Count(s => s.color.Equals(Color.white));
        // Requiring at least one lit and one dim sprite makes both of the checks that follow test
        // something.
        Assert.InRange(lit, 1, sprites.Length - 1);
        Assert.Equal(CyMain.LevelController.CurrentLevelHeader.difficulty, lit);
        // A Color32 of 100 converts to 100/255 in each channel of the grey used for unlit sprites.
        Assert.All(sprites.Skip(lit), s => Assert.Equal((Color)new Color32(100, 100, 100, 255), s.color));

        // The next level has no best time.
        Assert.Contains("label: AWAKEN\nlabel: BEST TIME\nlabel: -\n", Run("key RightArrow"));
    }

    [Theory]
    [InlineData("key Backspace", "panel: Panel-Main")]
    [InlineData("press Button-Back", "panel: Panel-Main")]
    [InlineData("press Button-Play", "panel: Panel-GameMode")]
    [InlineData("key Return", "panel: Panel-GameMode")]
    public void LeavesByBackOrStartsTheShownLevel(string command, string panel)
    {
        // Stepping to AWAKEN first proves that the level started is the one shown, not the first.
        Run("press Button-Play", "key RightArrow");
        string screen = Run(command);
        Assert.Contains(panel, screen);
        if (panel == "panel: Panel-GameMode")
        {
            Assert.Contains("level: AWAKEN", screen);
        }
    }
}
