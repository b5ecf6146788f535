// Stand-in for the cInput plug-in: named actions bound to keys, read from the engine's key states.
using System.Collections.Generic;
using UnityEngine;

public static class cInput
{
    private static readonly Dictionary<string, string> _keys = new Dictionary<string, string>();

    // Binds the action to a key, by its KeyCode name ("LeftArrow", "Return", ...).
    public static void SetKey(string action, string primary)
    {
        _keys[action] = primary;
    }

    public static bool IsKeyDefined(string action)
    {
        return _keys.ContainsKey(action);
    }

    public static bool GetKey(string action)
    {
        string key;
        return _keys.TryGetValue(action, out key) && Input.GetKey(key);
    }

    public static bool GetKeyDown(string action)
    {
        string key;
        return _keys.TryGetValue(action, out key) && Input.GetKeyDown(key);
    }

    public static bool GetKeyUp(string action)
    {
        string key;
        return _keys.TryGetValue(action, out key) && Input.GetKeyUp(key);
    }
}
