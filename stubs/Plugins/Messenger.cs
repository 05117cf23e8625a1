// Stand-in for the Messenger plug-in (the game's event table by name, with the Callback delegates
// declared in src/). Only Cleanup is called by the scripts built so far.
using System;
using System.Collections.Generic;

public static class Messenger
{
    static readonly Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

    /// <summary>Removes every listener; MessengerHelper calls it after each level load.</summary>
    public static void Cleanup()
    {
        eventTable.Clear();
    }
}
