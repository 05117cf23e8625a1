// Stand-in for the Messenger plug-in: the game's event table by name, with the Callback delegates
// declared in src/Callback.cs. A broadcast calls every listener of that name at once.
using System;
using System.Collections.Generic;

public static class Messenger
{
    static readonly Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

    public static void AddListener(string eventType, Callback handler) { Add(eventType, handler); }
    public static void AddListener<T>(string eventType, Callback<T> handler) { Add(eventType, handler); }
    public static void AddListener<T, U>(string eventType, Callback<T, U> handler) { Add(eventType, handler); }

    public static void Broadcast(string eventType) { (Get(eventType) as Callback)?.Invoke(); }
    public static void Broadcast<T>(string eventType, T arg1) { (Get(eventType) as Callback<T>)?.Invoke(arg1); }
    public static void Broadcast<T, U>(string eventType, T arg1, U arg2) { (Get(eventType) as Callback<T, U>)?.Invoke(arg1, arg2); }

    static void Add(string eventType, Delegate handler)
    {
        eventTable.TryGetValue(eventType, out Delegate listeners);
        // Listeners of one name share one signature: Combine refuses another.
        eventTable[eventType] = Delegate.Combine(listeners, handler);
    }

    static Delegate Get(string eventType)
    {
        eventTable.TryGetValue(eventType, out Delegate listeners);
        return listeners;
    }

    /// <summary>Removes every listener; MessengerHelper calls it after each level load.</summary>
    public static void Cleanup()
    {
        eventTable.Clear();
    }
}
