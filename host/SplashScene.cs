// Scene 0, the splash: its script plays the intro movie and loads scene 1.
using UnityEngine;

public static class SplashScene
{
    public static void Build()
    {
        new GameObject("Splash").AddComponent<CySplashScreen>();
    }
}
