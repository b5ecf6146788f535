using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class SidePanelTests : GameTest
{
    private const string PURCHASE_FAILURE = "[Error] OuyaPurchaseOnFailure: error=1 errorMessage=No store: ";

    // The credits level runs with the player shown but held still, the credit lines placed on the
    // path by the player's angle.
    [Fact]
    public void CreditsHoldThePlayerStillAndPlaceTheLinesByItsAngle()
    {
        string screen = Run("press Button-Credits");
        Assert.Contains("panel: Panel-Credit", screen);
        Assert.Contains("label: THANK YOU FOR PLAYING", screen);
        Assert.Equal("CREDITS", CyMain.LevelController.CurrentLevelDesc.Id);

        CyPlayer player = CyPlayerMgr.LocalPlayer;
        Vector3 start = player.transform.position;
        Run("wait 1", "hold LeftArrow 0.5");
        Assert.Equal(start, player.transform.position);
        Assert.Equal(45f, player.CurrentAngle);
        Assert.True(GameObject.Find("Model").activeInHierarchy);
        Assert.True(GameObject.Find("Trail").activeInHierarchy);

        // Angle 45 puts the offsets 0, 0.25, 0.5 and 0.75 on the square path's corners.
        Assert.Equal(new Vector3(10.5f, 1.5f, 12f), GameObject.Find("Credit1").transform.position);
        Assert.Equal(new Vector3(1.5f, 1.5f, 12f), GameObject.Find("Credit2").transform.position);
        Assert.Equal(new Vector3(10.5f, 10.5f, 12f), GameObject.Find("Credit3").transform.position);
        Assert.Equal(new Vector3(1.5f, 10.5f, 12f), GameObject.Find("Credit4").transform.position);

        // A quarter turn moves each line on by a quarter of the path.
        SceneKit.Set(player, "_currentAngle", 135f);
        Run("wait 0.1");
        Assert.Equal(new Vector3(10.5f, 10.5f, 12f), GameObject.Find("Credit1").transform.position);
        Assert.Equal(new Vector3(10.5f, 1.5f, 12f), GameObject.Find("Credit2").transform.position);

        Assert.Contains("panel: Panel-Main", Run("press Button-Back"));
    }

    [Fact]
    public void InstructionsShowOverTheMenuAndReturn()
    {
        string screen = Run("press Button-Instructions");
        Assert.Contains("panel: Panel-Instructions", screen);
        Assert.Contains("label: STEER LEFT AND RIGHT AROUND THE TUBE", screen);
        Assert.Contains("music: Menu", screen);
        Assert.False(CyPlayerMgr.LocalPlayer.enabled);
        Assert.True(CyPlayerMgr.LocalPlayer.GetComponent<CySimplePlayer>().enabled);
        Assert.Contains("panel: Panel-Main", Run("key Backspace"));
        Assert.Contains("panel: Panel-Main", Run("press Button-Instructions", "press Button-Back"));
    }

    // Each thanks button requests its product; the unpaid answer opens the dialog, which closes
    // back to the panel's selection.
    [Fact]
    public void InAppThanksAnswerUnpaidWithADialog()
    {
        ErrorsExpected = true;
        Assert.Contains("panel: Panel-InApp", Run("press Button-InApp"));
        for (int i = 1; i <= 4; i++)
        {
            string screen = Run("press Button-InAppLevel" + i);
            Assert.Contains("dialog: UNABLE TO PROCEED. PLEASE CHECK YOUR INTERNET CONNECTION.", screen);
            Assert.Contains("InApp_Thank_0" + i + " was not bought", Output.ToString());
            Assert.Contains("label: > THANK YOU 1", Run("press Button-Yes"));
        }
        Assert.Contains("dialog:", Run("key RightArrow", "key Return"));
        Assert.Contains("label: > THANK YOU 2", Run("key Escape"));
        Assert.Contains("panel: Panel-Main", Run("key Escape"));
        Assert.Equal(5, ErrorLines());
    }

    // A destroyed panel no longer hears the billing answers: after a restart one purchase gives
    // one answer.
    [Fact]
    public void InAppListenersAreUnregisteredOnDestroy()
    {
        ErrorsExpected = true;
        Run("press Button-InApp");
        Restart();
        Run("press Button-InApp", "press Button-InAppLevel3");
        Assert.Equal(1, ErrorLines());
        Assert.Contains(PURCHASE_FAILURE + "InApp_Thank_03", Output.ToString());
    }

    private int ErrorLines()
    {
        return Regex.Matches(Output.ToString(), @"^\[Error\]", RegexOptions.Multiline).Count;
    }
}
