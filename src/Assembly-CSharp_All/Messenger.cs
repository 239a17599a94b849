/*
 * Keeps named lists of parameterless handlers in one static dictionary. AddListener creates a list
 * on first use, and DispatchEvent runs a name's handlers in the order they were added.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Game-wide events by name (unlock events, pop-ups).
/// </summary>
public static class Messenger
{
    static readonly Dictionary<string, List<Action>> s_events = new Dictionary<string, List<Action>>();

    public static void AddListener(string eventName, Action handler)
    {
        List<Action> list;
        // Duplicates are kept, so a handler added twice runs twice, and RemoveListener takes out
        // one copy per call.
        if (!s_events.TryGetValue(eventName, out list)) { list = new List<Action>(); s_events[eventName] = list; }
        list.Add(handler);
    }

    public static void RemoveListener(string eventName, Action handler)
    {
        List<Action> list;
        if (s_events.TryGetValue(eventName, out list)) { list.Remove(handler); }
    }

    public static void DispatchEvent(string eventName)
    {
        List<Action> list;
        if (!s_events.TryGetValue(eventName, out list)) { return; }
        // The handlers run from a copy of the list, so a handler may add or remove listeners while
        // a dispatch is in progress.
        foreach (Action handler in list.ToArray()) { handler(); }
    }

    public static void Cleanup()
    {
        s_events.Clear();
    }
}
