using System;
using System.Collections.Generic;

/// <summary>
/// Pairs publishers and subscribers by event name. Listeners are called in list order over a copy,
/// so they may subscribe or unsubscribe while an event is sent.
/// </summary>
public static class EventManager
{
    private static Dictionary<string, List<Action<Model>>> listeners = new Dictionary<string, List<Action<Model>>>();

    public static void Subscribe(string eventName, Action<Model> listener)
    {
        Subscribe(eventName, listener, -1);
    }

    /// <summary>
    /// index is the place in the listener list, so 0 is heard first; -1 appends. A listener already
    /// subscribed is not added again.
    /// </summary>
    public static void Subscribe(string eventName, Action<Model> listener, int index)
    {
        List<Action<Model>> list;
        if (!listeners.TryGetValue(eventName, out list))
        {
            list = new List<Action<Model>>();
            listeners[eventName] = list;
        }

        if (list.Contains(listener))
            return;

        if (index < 0 || index > list.Count)
            list.Add(listener);
        else
            list.Insert(index, listener);
    }

    public static void Unsubscribe(string eventName, Action<Model> listener)
    {
        List<Action<Model>> list;
        if (listeners.TryGetValue(eventName, out list))
        {
            list.Remove(listener);
        }
    }

    public static void TriggerEvent(string eventName, Model model)
    {
        List<Action<Model>> list;
        if (!listeners.TryGetValue(eventName, out list))
            return;

        foreach (var listener in list.ToArray())
        {
            listener(model);
        }
    }
}
