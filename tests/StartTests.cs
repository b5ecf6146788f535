/*
 * Checks that startup moves past the splash to the main menu, which shows its version label and
 * Play button.
 */
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void StartPassesTheSplashToTheMainMenu()
    {
        string screen = Run("screen");
        Assert.Contains("panel: Panel-Main", screen);
        Assert.Contains("label: VERSION 1.0.0", screen);
        Assert.Contains("Button-Play", screen);
    }
}
