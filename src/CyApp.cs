using System.Diagnostics;
using UnityEngine;

/// <summary>
/// This holds things that may change for packaging, or justfor strictly culling systems from unity.
/// </summary>
public static class CyApp
{
    // Used as part of Debug info, to diplay in the game.
    public const string VERSION = "VERSION 1.0.0";

    // Used when a user needs to send feedback that's app related.
    public const string FEEDBACK_EMAIL = "feedback@studio.example";

    // How many times to show the app "startup" to the user before asking them to rate the app.
    public const int STARTUP_COUNT_UNTIL_RATE_PROMPT = 3;


    public static bool IsTouchInterface
    {
        get
        {
            return false;
        }
    }

    public static bool UseCustomModels
    {
        get
        {
            return false;
        }
    }

    public static bool UseSocialServices
    {
        get
        {
            return false;
        }
    }
}
