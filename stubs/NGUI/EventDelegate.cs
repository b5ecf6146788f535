// Stand-in for NGUI's EventDelegate: a callback kept in a list, run once or every time the list fires.
using System.Collections.Generic;

public class EventDelegate
{
    public delegate void Callback();

    private readonly Callback _callback;
    private readonly bool _oneShot;

    private EventDelegate(Callback callback, bool oneShot)
    {
        _callback = callback;
        _oneShot = oneShot;
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        foreach (EventDelegate existing in list)
        {
            if (existing._callback == callback)
            {
                return existing;
            }
        }

        EventDelegate added = new EventDelegate(callback, oneShot);
        list.Add(added);
        return added;
    }

    public static void Remove(List<EventDelegate> list, Callback callback)
    {
        list.RemoveAll(item => item._callback == callback);
    }

    // Runs every delegate in the list; one-shot ones are removed before they run.
    public static void Execute(List<EventDelegate> list)
    {
        foreach (EventDelegate item in list.ToArray())
        {
            if (item._oneShot)
            {
                list.Remove(item);
            }
            item._callback();
        }
    }
}
