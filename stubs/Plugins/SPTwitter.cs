// Stand-in for the Twitter sign-in plug-in: never signed in; sign-in and posts answer through their failure events.
using System;
using System.Collections.Generic;

public class SPTwitter
{
    private static readonly SPTwitter _instance = new SPTwitter();

    private readonly Dictionary<string, List<Action>> _listeners = new Dictionary<string, List<Action>>();

    public static SPTwitter instance
    {
        get { return _instance; }
    }

    public bool IsAuthed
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

    public void Init(string consumerKey, string consumerSecret)
    {
    }

    public void AuthenticateUser()
    {
        Dispatch("authentication_failed");
    }

    public void Post(string text, UnityEngine.Texture2D image)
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
