/*
 * Checks the main menu: the buttons it lists, where each button leads, keyboard navigation with
 * its glowing selection, the quit dialog and the rate prompt counted across restarts. Presses that
 * open no panel are checked in the captured console output. The helpers find a widget by object
 * name among the Uzu.UiWidget objects and read the caption label under it.
 */
using UnityEngine;
using Xunit;

public class MainMenuTests : GameTest
{
    /// <summary>
    /// In the order the screen's buttons line prints them; GlowingButtons walks the same list.
    /// </summary>
    private static readonly string[] MENU_BUTTONS =
    {
        "Button-Play", "Button-Options", "Button-Instructions", "Button-Credits", "Button-InApp",
        "Button-Achievements", "Button-Rate", "Button-Feedback", "Button-EveryPlayWatch",
    };

    /// <summary>
    /// Used by the rate button test and the rate prompt test.
    /// </summary>
    private const string RATE_URL_LINE = "Application.OpenURL https://store.example.com/apps/rate";

    [Fact]
    public void EachMenuButtonReachesItsPanelDialogOrPrintedResult()
    {
        // The screen command reprints the screen without acting, so the editor and debug buttons
        // are checked as absent from the menu.
        string screen = Run("screen");
        Assert.Contains("buttons: " + string.Join(", ", MENU_BUTTONS), screen);
        Assert.DoesNotContain("Button-Editor", screen);
        Assert.DoesNotContain("Button-DebugOptions", screen);

        // Each row holds a button and the panel it opens; Escape returns to the main menu after
        // each one.
        string[,] panels =
        {
            { "Button-Play", "Panel-LevelSelect" }, { "Button-Options", "Panel-Options" },
            { "Button-Instructions", "Panel-Instructions" }, { "Button-Credits", "Panel-Credit" },
            { "Button-InApp", "Panel-InApp" },
        };
        for (int i = 0; i < panels.GetLength(0); i++)
        {
            Assert.Contains("panel: " + panels[i, 1], Run("press " + panels[i, 0]));
            Assert.Contains("panel: Panel-Main", Run("key Escape"));
        }

        Assert.Contains("dialog: UNABLE TO CONNECT TO / ONLINE SERVICES.", Run("press Button-Achievements"));
        Assert.DoesNotContain("dialog:", Run("press Button-Yes"));

        // These three only print, so the menu stays the current panel afterwards.
        Run("press Button-Rate", "press Button-Feedback", "press Button-EveryPlayWatch");
        string output = Output.ToString();
        Assert.Contains(RATE_URL_LINE, output);
        Assert.Contains("[Warning] No feedback email support.", output);
        Assert.Contains("Everyplay.ShowWithPath /feed/game", output);
        Assert.Contains("panel: Panel-Main", Run("screen"));
    }

    // A fade-out calls back once; when the callback starts no fade, the overlay goes and presses count.
    [Fact]
    public void AFadeOutCallsBackOnceAndThenLetsPressesThrough()
    {
        // The callback counts calls; a one-second wait is well past the 0.2-second fade, so a
        // second call would have shown up.
        int calls = 0;
        CyMain.ScreenFilterController.FadeOut(0.2f, () => calls++);
        Run("wait 1");
        Assert.Equal(1, calls);
        Assert.Contains("panel: Panel-Options", Run("press Button-Options"));
    }

    // The arrows follow the nav links (no link: the selection stays), only the selected label glows,
    // and the select key presses the selected item.
    [Fact]
    public void ArrowsMoveTheGlowingSelectionAndSelectKeyPressesIt()
    {
        // A selected caption is printed with a leading "> ".
        Assert.Contains("label: > PLAY", Run("key UpArrow"));
        Assert.Contains("label: > HOW TO PLAY", Run("key DownArrow", "key DownArrow", "key LeftArrow"));
        // Only the selected caption has its glow effect enabled, and the captions' colours follow
        // the selection too.
        Assert.Equal(new[] { "Button-Instructions" }, GlowingButtons());
        Assert.Equal((Color)CyUiNavLabelSelect.SELECTED_COLOR, CaptionOf("Button-Instructions").color);
        Assert.Equal((Color)CyUiNavLabelSelect.DESELECTED_COLOR, CaptionOf("Button-Play").color);

        // Seven DownArrows end on WATCH REPLAYS, because once no link leads further down, the
        // selection stays put.
        Assert.Contains("label: > WATCH REPLAYS", Run("key DownArrow", "key DownArrow", "key DownArrow",
            "key DownArrow", "key DownArrow", "key DownArrow", "key DownArrow"));
        Assert.Contains("label: > FEEDBACK", Run("key UpArrow"));
        // Return presses FEEDBACK, which prints the warning instead of opening a panel.
        Run("key Return");
        Assert.Contains("[Warning] No feedback email support.", Output.ToString());

        // Five UpArrows from FEEDBACK land on HOW TO PLAY, which Return opens.
        Run("key UpArrow", "key UpArrow", "key UpArrow", "key UpArrow", "key UpArrow");
        Assert.Contains("panel: Panel-Instructions", Run("key Return"));
    }

    /// <summary>
    /// Yes, or Return with Yes preselected, quits; No, or Escape inside the dialog, closes it.
    /// </summary>
    [Theory]
    [InlineData("key Escape", "press Button-Yes", true)]
    [InlineData("key Backspace", "press Button-No", false)]
    [InlineData("key Escape", "key Escape", false)]
    [InlineData("key Escape", "key Return", true)]
    public void QuitDialogYesEndsTheProgramAndTheOtherAnswerKeepsIt(string open, string answer, bool quits)
    {
        // The first DownArrow moves the selection off its start, so the check made after the
        // dialog shows whether the selection kept its place.
        string screen = Run("key DownArrow", open);
        Assert.Contains("dialog: DO YOU WANT TO / QUIT THE GAME?", screen);
        Assert.Contains("dialog buttons: > Button-Yes (YES), Button-No (NO)", screen);
        // While the dialog is open, no menu caption is marked as selected.
        Assert.DoesNotContain("label: > ", screen);

        Run(answer);
        Assert.Equal(quits, Engine.QuitRequested);
        if (!quits)
        {
            // The menu answers again, its selection restored.
            Assert.DoesNotContain("dialog:", Run("screen"));
            // Together with the DownArrow before the dialog, this second one reaches HOW TO PLAY.
            Assert.Contains("label: > HOW TO PLAY", Run("key DownArrow"));
            Assert.Contains("panel: Panel-Instructions", Run("key Return"));
        }
    }

    // The startup count is kept in the prefs: the prompt shows at the third start only, and only on
    // the menu's first display.
    [Fact]
    public void RatePromptShowsAtTheThirdStartOnly()
    {
        // Each Restart reuses DataPath, so the count saved in the prefs goes 1, 2, 3, 4.
        for (int start = 1; start <= 4; start++)
        {
            Assert.Equal(start, CyMain.Prefs.GetAppStartupCount());
            string screen = Run("screen");
            if (start == CyApp.STARTUP_COUNT_UNTIL_RATE_PROMPT)
            {
                Assert.Contains("dialog: ENJOYING THE GAME? / PLEASE TAKE A MOMENT TO RATE IT.", screen);
                Assert.Contains("dialog buttons: > Button-Yes (RATE US !), Button-No (LATER)", screen);
                // Yes prints the rate link line and returns to the menu with PLAY selected.
                Assert.Contains("label: > PLAY", Run("press Button-Yes"));
                Assert.Contains(RATE_URL_LINE, Output.ToString());
                // Going to Credits and back shows the menu again, and the prompt does not return.
                Run("press Button-Credits", "key Escape");
            }
            Assert.DoesNotContain("dialog:", Run("screen"));
            // The fourth start is left running so that Dispose stops it.
            if (start < 4)
            {
                Restart();
            }
        }
    }

    private static UILabel CaptionOf(string button)
    {
        // Takes the first UILabel under the widget; an unknown name gives null and then throws
        // here.
        return FindWidget(button).GetComponentInChildren<UILabel>();
    }

    /// <summary>
    /// A button counts as glowing when its caption's glow component is enabled.
    /// </summary>
    private static string[] GlowingButtons()
    {
        System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>();
        foreach (string button in MENU_BUTTONS)
        {
            if (CaptionOf(button).GetComponent<CyUILabelOulineGlowEffect>().enabled)
            {
                names.Add(button);
            }
        }
        return names.ToArray();
    }

    private static GameObject FindWidget(string name)
    {
        // Returns the first widget whose object name matches, or null if none does.
        foreach (Uzu.UiWidget widget in Object.FindObjectsOfType<Uzu.UiWidget>())
        {
            if (widget.name == name)
            {
                return widget.gameObject;
            }
        }
        return null;
    }
}
