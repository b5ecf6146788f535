// Stand-in for the Unity engine's Resources: files under Resources/ beside the program.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        // A TextAsset from <path>.bytes or <path>.txt; a Texture2D only if <path>.png exists; otherwise null.
        public static Object Load(string path, Type systemTypeInstance)
        {
            string root = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (systemTypeInstance == typeof(TextAsset))
            {
                foreach (string extension in new[] { ".bytes", ".txt" })
                {
                    if (File.Exists(root + extension))
                    {
                        return new TextAsset(Path.GetFileName(path), File.ReadAllBytes(root + extension));
                    }
                }
            }
            else if (systemTypeInstance == typeof(Texture2D) && File.Exists(root + ".png"))
            {
                return new Texture2D(0, 0, TextureFormat.ARGB32, false) { name = Path.GetFileName(path) };
            }
            return null;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation { isDone = true };
        }
    }
}
