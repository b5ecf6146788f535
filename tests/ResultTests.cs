/*
 * Plays level 0 through commands and checks the result panel: the time, best time, NEW RECORD,
 * progress, the clear with its achievement and colour fade, the score lines in the output, its
 * dialogs and keys. Times are kept in hundredths, so 301 reads 3.01 and 6000 reads 60.00.
 * PlayLevel0 presses Play twice, once for level select and once to start, then runs the given
 * commands or, by default, a 3.6-second wait.
 */
using UnityEngine;
using Xunit;

public class ResultTests : GameTest
{
    // Steers into a free lane, on to the top 6 s later, and dies there at 12.26.
    private static readonly string[] LONG_RUN = { "wait 0.3", "hold RightArrow 0.5", "wait 6", "hold RightArrow 0.5", "wait 7" };

    private static string PlayLevel0(params string[] run)
    {
        Run("press Button-Play", "press Button-Play");
        // The default wait covers the death on the opening block at 3.01 and the half second
        // before the results.
        return Run(run.Length > 0 ? run : new[] { "wait 3.6" });
    }

    [Fact]
    public void ANewRecordIsKeptAndShownAfterAShorterRunAndAStartAgain()
    {
        // The first run sets the record, so the result shows NEW RECORD instead of a BEST TIME
        // caption.
        string screen = PlayLevel0(LONG_RUN);
        Assert.Contains("panel: Panel-Result", screen);
        Assert.Contains("label: GENESIS", screen);
        Assert.Contains("label: 12.26", screen);
        Assert.Contains("label: NEW RECORD!", screen);
        Assert.DoesNotContain("label: BEST TIME", screen);

        // Retry restarts the level; 3.01 is shorter than 12.26, so the best is shown again.
        Assert.Contains("panel: Panel-GameMode", Run("press Button-Retry"));
        screen = Run("wait 3.6");
        Assert.Contains("label: 3.01", screen);
        Assert.Contains("label: BEST TIME / label: 12.26", screen.Replace("\n", " / "));
        // Progress is the best time against the 60-second clear, cut down: 12.26 / 60 is 20.4,
        // shown as 20%.
        Assert.Contains("label: 20%", screen);
        Assert.DoesNotContain("NEW RECORD", screen);
        Assert.Contains("panel: Panel-LevelSelect", Run("press Button-Back"));

        // After a restart, level select shows the best time and progress read back from the prefs.
        Restart();
        screen = Run("press Button-Play");
        Assert.Contains("label: BEST TIME / label: 12.26 / label: PROGRESS / label: 20%", screen.Replace("\n", " / "));
    }

    [Fact]
    public void TheSameTimeAgainIsNoNewRecord()
    {
        Assert.Contains("label: NEW RECORD!", PlayLevel0());
        Assert.Equal(301, CyMain.Prefs.GetLevelBestTime("LEVEL_0").AsInt);
        // The same 3.01 again is no record, so a record needs a strictly longer time.
        string screen = Run("press Button-Retry", "wait 3.6");
        Assert.Contains("label: 3.01", screen);
        Assert.Contains("label: BEST TIME", screen);
        Assert.DoesNotContain("NEW RECORD", screen);
    }

    /// <summary>
    /// 59.99 / 60 is 99.98, which is cut down to 99%, so only a full 60.00 reads CLEAR.
    /// </summary>
    [Theory]
    [InlineData(5999, "label: 59.99", "label: 99%")]
    [InlineData(6000, "label: 60.00", "label: CLEAR")]
    public void TheProgressIsTheBestTimeAgainstTheClear(int bestTime, string bestLabel, string progressLabel)
    {
        // A preset best that the short run cannot beat is what the results show.
        CyMain.Prefs.SetLevelBestTime("LEVEL_0", new CyTimeScore(bestTime));
        string screen = PlayLevel0();
        Assert.Contains(bestLabel, screen);
        Assert.Contains(progressLabel, screen);
    }

    [Fact]
    public void AClearingRunUnlocksTheAchievementAndFadesToGrey()
    {
        // The run steers clear for over 60 seconds and then dies, and the result reads CLEAR.
        string screen = PlayLevel0("wait 0.3", "hold RightArrow 0.5", "wait 60", "hold LeftArrow 0.5", "wait 4");
        Assert.Contains("panel: Panel-Result", screen);
        Assert.Contains("label: CLEAR", screen);
        Assert.Contains("music: GameOver pitch 1.00", screen);
        // The reported score is the final clock in hundredths, and the clear achievement is
        // reported at 100.
        Assert.Contains("GameService.ReportScore " + CyMain.LevelController.ElapsedTime.AsInt + " ", Output.ToString());
        Assert.True(CyMain.LevelController.ElapsedTime.AsInt >= 6000);
        Assert.Contains("_LEVEL_0_CLEAR 100", Output.ToString());

        // The level's colours fade to grey over half a second, the level effects running again.
        Assert.False(CyMain.IsPaused(CyPauseFlag.LEVEL_EFFECT));
        // After 0.6 s the half-second fade is done, and each channel sits at 0.15 within 0.001.
        Run("wait 0.6");
        Color color = CyMain.SolidBlockMaterial.GetColor(Shader.PropertyToID("_MaskOneColor"));
        foreach (float channel in new[] { color.r, color.g, color.b })
        {
            Assert.Equal(0.15f, channel, 0.001f);
        }
    }

    [Fact]
    public void AShortRunReportsItsScoreOnlyAndTheDialogsCloseOnTheResults()
    {
        string screen = PlayLevel0();
        // A short run reports only its score: no achievement progress and no share buttons.
        Assert.Contains("GameService.ReportScore 301 ", Output.ToString());
        Assert.DoesNotContain("ReportAchievementProgress", Output.ToString());
        Assert.DoesNotContain("Button-Facebook", screen);
        Assert.DoesNotContain("Button-Twitter", screen);

        screen = Run("press Button-Achievements");
        Assert.Contains("dialog: UNABLE TO CONNECT TO / ONLINE SERVICES.", screen);
        Assert.Contains("dialog buttons: > Button-Yes (OK)", screen);
        screen = Run("press Button-Yes");
        Assert.DoesNotContain("dialog:", screen);
        Assert.Contains("panel: Panel-Result", screen);

        // With replays off by default, the share button opens a dialog that points to the options.
        screen = Run("press Button-EveryPlayShare");
        Assert.Contains("dialog: REPLAYS ARE DISABLED. / SEE OPTIONS TO ENABLE.", screen);
        // The select key closes the dialog rather than retrying.
        screen = Run("key Return");
        Assert.DoesNotContain("dialog:", screen);
        Assert.Contains("panel: Panel-Result", screen);
    }

    /// <summary>
    /// Return retries the level; Escape and Backspace go back to level select.
    /// </summary>
    [Theory]
    [InlineData("key Return", "panel: Panel-GameMode")]
    [InlineData("key Escape", "panel: Panel-LevelSelect")]
    [InlineData("key Backspace", "panel: Panel-LevelSelect")]
    public void KeysRetryOrGoBack(string key, string panel)
    {
        PlayLevel0();
        Assert.Contains(panel, Run(key));
    }
}
