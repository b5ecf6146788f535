// Stand-in for the Uzu framework's Prefs: int and bool settings kept in a file under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Uzu
{
    public static class Prefs
    {
        private const string FILE_NAME = "Prefs.txt";

        private static Dictionary<string, int> _values = new Dictionary<string, int>();
        private static string _loadedPath;

        public static int GetInt(string key, int defaultValue)
        {
            EnsureLoaded();
            int value;
            return _values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            EnsureLoaded();
            _values[key] = value;
        }

        public static bool GetBool(string key, bool defaultValue)
        {
            return GetInt(key, defaultValue ? 1 : 0) != 0;
        }

        public static void SetBool(string key, bool value)
        {
            SetInt(key, value ? 1 : 0);
        }

        public static bool HasKey(string key)
        {
            EnsureLoaded();
            return _values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            EnsureLoaded();
            _values.Remove(key);
        }

        public static void Save()
        {
            EnsureLoaded();
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, int> pair in _values)
            {
                lines.Add(pair.Key + "\t" + pair.Value);
            }
            File.WriteAllLines(_loadedPath, lines);
        }

        // Reads the file again whenever the data path has changed since the last read (tests move it).
        private static void EnsureLoaded()
        {
            string path = Path.Combine(Application.persistentDataPath, FILE_NAME);
            if (path == _loadedPath)
            {
                return;
            }
            _loadedPath = path;
            _values.Clear();
            if (!File.Exists(path))
            {
                return;
            }
            foreach (string line in File.ReadAllLines(path))
            {
                int tab = line.LastIndexOf('\t');
                int value;
                if (tab > 0 && int.TryParse(line.Substring(tab + 1), out value))
                {
                    _values[line.Substring(0, tab)] = value;
                }
            }
        }
    }
}
