// Stand-in for the native producer of 003's notifications, which the first commit does not hold
// or name. Attached event sources subscribe here; Raise hands each of them a new native item.
using System;
using System.Collections.Generic;

public static unsafe class NotificationSource
{
    private static readonly List<IntPtr> Sources = new List<IntPtr>();

    internal static void Subscribe(NativeEventSource* source)
    {
        lock (Sources)
            Sources.Add((IntPtr)source);
    }

    internal static void Unsubscribe(NativeEventSource* source)
    {
        lock (Sources)
            Sources.Remove((IntPtr)source);
    }

    /// <summary>Notifies every attached source of an item; returns how many were notified.</summary>
    public static int Raise(double unixSeconds, int state, params string[] values)
    {
        IntPtr[] sources;
        lock (Sources)
            sources = Sources.ToArray();
        foreach (IntPtr source in sources)
            Module1.Fire((NativeEventSource*)source, Module1.NewItem(unixSeconds, state, values));
        return sources.Length;
    }
}
