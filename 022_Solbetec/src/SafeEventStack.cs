/*
 * Collects EventHandler callbacks in one shared stack and invokes them all when the current
 * AppDomain unloads or the process exits. Register pushes a prepared handler under a static lock,
 * and OnUnload walks the stack under the same lock.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Threading;

internal class SafeEventStack : Stack
{
    [SecuritySafeCritical]
    internal void Register(EventHandler handler)
    {
        bool lockTaken = false;
        try
        {
            Monitor.Enter(syncRoot, ref lockTaken);
            // Prepares the delegate for constrained execution, so it is ready before OnUnload runs
            // it during shutdown.
            RuntimeHelpers.PrepareDelegate(handler);
            Push(handler);
        }
        finally
        {
            if (lockTaken)
            {
                Monitor.Exit(syncRoot);
            }
        }
    }

    [SecurityCritical]
    static SafeEventStack()
    {
        syncRoot = new object();
        Instance = new SafeEventStack();
    }

    [SecuritySafeCritical]
    private SafeEventStack()
    {
        EventHandler handler = OnUnload;
        AppDomain.CurrentDomain.DomainUnload += handler;
        AppDomain.CurrentDomain.ProcessExit += handler;
    }

    [SecurityCritical]
    [PrePrepareMethod]
    private void OnUnload(object obj, EventArgs eventArgs)
    {
        bool lockTaken = false;
        try
        {
            Monitor.Enter(syncRoot, ref lockTaken);
            // Stack enumeration is last-in first-out, so the most recently registered handler runs
            // first. A handler that throws stops the ones after it, and any pushed item that is
            // not an EventHandler fails the cast.
            foreach (EventHandler eventHandler in this)
            {
                eventHandler(obj, eventArgs);
            }
        }
        finally
        {
            if (lockTaken)
            {
                Monitor.Exit(syncRoot);
            }
        }
    }

    private static object syncRoot;

    internal static SafeEventStack Instance;
}
