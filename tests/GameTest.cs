using System;
using System.IO;
using Xunit;

// The engine's state is static: one game at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game through the host in a fresh prefs folder and stops it afterwards.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "cygame-test-" + Guid.NewGuid().ToString("N"));

    // What the game printed; the engine logs a script's exception as an [Error] line and goes on.
    protected readonly StringWriter Output = new StringWriter();

    // Set by a test whose job logs an error of its own.
    protected bool ErrorsExpected;

    private readonly TextWriter _console = Console.Out;

    protected GameTest()
    {
        Console.SetOut(Output);
        GameHost.Start(DataPath);
    }

    public void Dispose()
    {
        GameHost.Stop();
        Console.SetOut(_console);
        Directory.Delete(DataPath, true);
        if (!ErrorsExpected)
        {
            Assert.DoesNotContain("[Error]", Output.ToString());
        }
    }

    // Runs the commands and answers the screen printed after the last one.
    protected static string Run(params string[] commands)
    {
        string screen = GameHost.Screen();
        foreach (string command in commands)
        {
            screen = GameHost.Command(command);
        }
        return screen;
    }

    protected void Restart()
    {
        GameHost.Stop();
        GameHost.Start(DataPath);
    }
}
