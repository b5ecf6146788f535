// Stand-in for the Unity engine's Input: keys held by the host, by KeyCode name, with down/up edges per frame; no touches.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<string> _held = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private static readonly HashSet<string> _frameHeld = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private static readonly HashSet<string> _down = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private static readonly HashSet<string> _up = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public static Touch[] touches
        {
            get { return new Touch[0]; }
        }

        public static bool GetKey(string name)
        {
            // A name that is not held gives false whether it is known or not, whereas Unity throws
            // ArgumentException for a key name it does not know.
            return _frameHeld.Contains(name);
        }

        public static bool GetKeyDown(string name)
        {
            return _down.Contains(name);
        }

        public static bool GetKeyUp(string name)
        {
            return _up.Contains(name);
        }

        internal static void SetHeld(string name, bool held)
        {
            if (held)
            {
                _held.Add(name);
            }
            else
            {
                _held.Remove(name);
            }
        }

        internal static void BeginFrame()
        {
            _down.Clear();
            _up.Clear();
            foreach (string key in _held)
            {
                if (!_frameHeld.Contains(key))
                {
                    _down.Add(key);
                }
            }
            foreach (string key in _frameHeld)
            {
                if (!_held.Contains(key))
                {
                    _up.Add(key);
                }
            }
            _frameHeld.Clear();
            _frameHeld.UnionWith(_held);
        }

        internal static void Clear()
        {
            _held.Clear();
            _frameHeld.Clear();
            _down.Clear();
            _up.Clear();
        }
    }
}
