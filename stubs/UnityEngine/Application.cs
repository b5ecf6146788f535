// Stand-in for the Unity engine's Application: data paths, frame rate, scene loading, quit and URLs (printed).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static string persistentDataPath
        {
            get { return Engine.PersistentDataPath; }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
        }

        public static int targetFrameRate { get; set; } = -1;

        // The scene is loaded at the end of the current frame.
        public static AsyncOperation LoadLevelAsync(int index)
        {
            return Engine.QueueLoad(index);
        }

        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            Engine.QuitRequested = true;
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("Application.OpenURL " + url);
        }
    }
}
