/*
 * Keeps one process-wide stack of EventHandler delegates and runs them when the AppDomain unloads
 * or the process exits. Register pushes under a shared lock, the private constructor hooks
 * StaticCleanup to both events, and StaticCleanup takes the same lock and invokes each stored
 * handler, most recently registered first.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Threading;

internal class EventHandlerStack : Stack
{
    /// <summary>
    /// Shared by Register and StaticCleanup so a push cannot change the stack while it is being
    /// enumerated.
    /// </summary>
    private static object _lock;
    internal static EventHandlerStack Instance;

    [SecuritySafeCritical]
    internal void Register(EventHandler handler)
    {
        bool gotLock = false;

        RuntimeHelpers.PrepareConstrainedRegions();
        try {
            RuntimeHelpers.PrepareConstrainedRegions();
            // gotLock turns true only once the lock is held, so the finally block never exits a
            // lock it did not take.
            Monitor.Enter(_lock, ref gotLock);
            RuntimeHelpers.PrepareDelegate(handler);
            Push(handler);
        }
        finally {
            if (gotLock)
                Monitor.Exit(_lock);
        }
    }

    [SecurityCritical]
    static EventHandlerStack()
    {
        _lock = new object();
        Instance = new EventHandlerStack();
    }

    [SecuritySafeCritical]
    private EventHandlerStack()
    {
        // One delegate instance is subscribed to both events.
        var handler = new EventHandler(this.StaticCleanup);

        AppDomain.CurrentDomain.DomainUnload += handler;
        AppDomain.CurrentDomain.ProcessExit += handler;
    }

    [SecurityCritical]
    [PrePrepareMethod]
    private void StaticCleanup(object sender, EventArgs empty)
    {
        bool gotLock = false;

        RuntimeHelpers.PrepareConstrainedRegions();
        try {
            RuntimeHelpers.PrepareConstrainedRegions();
            Monitor.Enter(_lock, ref gotLock);

            var enumerator = GetEnumerator();
                
            try {
                while (enumerator.MoveNext())
                    ((EventHandler)enumerator.Current)(sender, empty);
            } finally {
                var disposable = enumerator as IDisposable;
                if (disposable != null)
                    disposable.Dispose();
            }
        }
        finally {
            if (gotLock)
                Monitor.Exit(_lock);
        }
    }
}
