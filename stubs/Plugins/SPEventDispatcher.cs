// Stand-in part shared by the Facebook and Twitter sign-in plug-ins: named events and their listeners.
using System;
using System.Collections.Generic;

public class SPEventDispatcher
{
    private readonly Dictionary<string, List<Action>> _listeners = new Dictionary<string, List<Action>>();

    public void addEventListener(string eventName, Action listener)
    {
        if (!_listeners.ContainsKey(eventName))
        {
            _listeners[eventName] = new List<Action>();
        }
        _listeners[eventName].Add(listener);
    }

    protected void Dispatch(string eventName)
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
