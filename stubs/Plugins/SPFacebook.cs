// Stand-in for the Facebook sign-in plug-in: never logged in; login and posts answer through their failure events.
using System;
using System.Collections.Generic;

public class SPFacebook
{
    private static readonly SPFacebook _instance = new SPFacebook();

    private readonly Dictionary<string, List<Action>> _listeners = new Dictionary<string, List<Action>>();

    public static SPFacebook instance
    {
        get { return _instance; }
    }

    public bool IsLoggedIn
    {
        get { return false; }
    }

    public void addEventListener(string eventName, Action listener)
    {
        if (!_listeners.ContainsKey(eventName))
        {
            _listeners[eventName] = new List<Action>();
        }
        _listeners[eventName].Add(listener);
    }

    public void Init()
    {
    }

    public void Login(string permissions)
    {
        Dispatch("authentication_failed");
    }

    public void PostImage(string text, UnityEngine.Texture2D image)
    {
        Dispatch("post_failed");
    }

    private void Dispatch(string eventName)
    {
        List<Action> listeners;
        if (_listeners.TryGetValue(eventName, out listeners))
        {
            foreach (Action listener in listeners.ToArray())
            {
                listener();
            }
        }
    }
}
