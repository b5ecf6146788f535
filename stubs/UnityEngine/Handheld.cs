// Stand-in for the Unity engine's Handheld: a device would play the movie; here it is only printed.
using System;

namespace UnityEngine
{
    public static class Handheld
    {
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
        {
            Console.WriteLine("Handheld.PlayFullScreenMovie " + path + " (a device would play it)");
            return true;
        }
    }
}
