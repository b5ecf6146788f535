// Stand-in for the Unity engine's WWW: reads a local file at once (file:// or a path); no network.
using System;
using System.IO;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        public WWW(string url)
        {
            string path = url.StartsWith("file://", StringComparison.Ordinal) ? new Uri(url).LocalPath : url;
            bytes = File.Exists(path) ? File.ReadAllBytes(path) : new byte[0];
        }

        public byte[] bytes { get; }

        // The bytes are plain managed memory: nothing to release.
        public void Dispose()
        {
        }
    }
}
