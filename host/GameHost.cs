// The start's handle on the game, for the program and the tests: start, typed commands, screen, stop.
using System;
using System.Globalization;
using UnityEngine;

public static class GameHost
{
    private const int START_FRAME_LIMIT = 600;
    private const int SETTLE_FRAME_LIMIT = 120;
    private const string USAGE = "usage: wait S | key K | hold K S | press NAME | screen | quit";

    // Loads the splash and runs frames until the main menu shows, its fade done.
    public static void Start(string dataPath = null)
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        if (dataPath != null)
        {
            Engine.PersistentDataPath = dataPath;
        }
        Engine.RegisterScene(0, SplashScene.Build);
        Engine.RegisterScene(1, MainScene.Build);
        Engine.LoadScene(0);
        for (int i = 0; i < START_FRAME_LIMIT && !IsMainMenuShown(); i++)
        {
            Engine.Step();
        }
        if (!IsMainMenuShown())
        {
            throw new InvalidOperationException("The main menu did not show within " + START_FRAME_LIMIT + " frames.");
        }
    }

    // Runs one command and answers the screen after it (or the usage line and the screen).
    public static string Command(string line)
    {
        string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        string verb = words.Length > 0 ? words[0] : string.Empty;
        float seconds;
        if (verb == "wait" && words.Length == 2 && TryParseSeconds(words[1], out seconds))
        {
            Engine.Run(seconds);
        }
        else if (verb == "key" && words.Length == 2)
        {
            Hold(words[1], 0f);
        }
        else if (verb == "hold" && words.Length == 3 && TryParseSeconds(words[2], out seconds))
        {
            Hold(words[1], seconds);
        }
        else if (verb == "press" && words.Length == 2)
        {
            if (!Press(words[1]))
            {
                return "no visible widget named " + words[1] + "\n" + Screen();
            }
        }
        else if (verb != "screen" && verb != "quit")
        {
            return USAGE + "\n" + Screen();
        }
        if (verb == "key" || verb == "hold" || verb == "press")
        {
            Settle();
        }
        return Screen();
    }

    public static string Screen()
    {
        return ScreenText.Build();
    }

    public static void Stop()
    {
        Engine.Shutdown();
        ACSoundMgr.Reset();
    }

    private static bool IsMainMenuShown()
    {
        return CyMain.Instance != null
            && CyMain.PanelManager.CurrentPanelId == "Panel-Main"
            && !CyMain.ScreenFilterController.IsFading();
    }

    // As a person waits for the screen to change: frames run on while a fade or a dialog's opening or
    // closing is under way.
    private static void Settle()
    {
        for (int i = 0; i < SETTLE_FRAME_LIMIT && IsChanging(); i++)
        {
            Engine.Step();
        }
    }

    private static bool IsChanging()
    {
        if (CyMain.Instance == null || Engine.QuitRequested)
        {
            return false;
        }
        foreach (CyUiDialogBox2 dialog in UnityEngine.Object.FindObjectsOfType<CyUiDialogBox2>())
        {
            if (dialog.gameObject.GetComponentInChildren<TweenScale>().enabled)
            {
                return true;
            }
        }
        return CyMain.ScreenFilterController.IsFading();
    }

    private static bool TryParseSeconds(string text, out float seconds)
    {
        return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) && seconds >= 0f;
    }

    // Holds the key for one frame, or for the given seconds, then releases it with one more frame.
    private static void Hold(string key, float seconds)
    {
        Engine.SetKey(key, true);
        if (seconds > 0f)
        {
            Engine.Run(seconds);
        }
        else
        {
            Engine.Step();
        }
        Engine.SetKey(key, false);
        Engine.Step();
    }

    // An open dialog covers the screen, as its backdrop would: only its own buttons take a press.
    private static bool IsBehindDialog(GameObject target)
    {
        if (UnityEngine.Object.FindObjectsOfType<CyUiDialogBox2>().Length == 0)
        {
            return false;
        }
        for (Transform t = target.transform; t != null; t = t.parent)
        {
            if (t.gameObject.GetComponent<CyUiDialogBox2>() != null)
            {
                return false;
            }
        }
        return true;
    }

    // A touch on the widget: the press, a frame, the release (if it is still there), a frame.
    private static bool Press(string name)
    {
        GameObject target = null;
        foreach (Uzu.UiWidget widget in UnityEngine.Object.FindObjectsOfType<Uzu.UiWidget>())
        {
            if (widget.name == name)
            {
                target = widget.gameObject;
                break;
            }
        }
        // Dialog buttons answer through their press listener rather than a panel widget.
        if (target == null)
        {
            target = GameObject.Find(name);
        }
        if (target == null || IsBehindDialog(target))
        {
            return false;
        }
        UICamera.Notify(target, "OnPress", true);
        Engine.Step();
        if (target.activeInHierarchy)
        {
            UICamera.Notify(target, "OnPress", false);
        }
        Engine.Step();
        return true;
    }
}
