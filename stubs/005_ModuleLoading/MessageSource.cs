// Stand-in for the native side that sends Solbetec.Core's messages (time, text, tag) to
// NativeEventSource, which the first commit does not hold. Every live event source receives each
// message that Send is given.
using System;
using System.Collections.Generic;

public static unsafe class MessageSource
{
    private static readonly List<IntPtr> Subscribers = new List<IntPtr>();

    internal static void Subscribe(NativeEventData* data)
    {
        lock (Subscribers)
            Subscribers.Add((IntPtr)data);
    }

    internal static void Unsubscribe(NativeEventData* data)
    {
        lock (Subscribers)
            Subscribers.Remove((IntPtr)data);
    }

    /// <summary>Sends a message to every event source; returns how many received it.</summary>
    public static int Send(double time, string text, string tag)
    {
        IntPtr[] subscribers;
        lock (Subscribers)
            subscribers = Subscribers.ToArray();
        foreach (IntPtr data in subscribers)
            NativeModule.Send((NativeEventData*)data, time, text, tag);
        return subscribers.Length;
    }
}
