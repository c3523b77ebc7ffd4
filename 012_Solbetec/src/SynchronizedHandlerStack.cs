/*
 * A process-wide stack of event handlers, created once by the static constructor, that runs every
 * pushed handler when the app domain unloads or the process exits. Pushes and the shutdown run
 * share one lock object, so a push from another thread waits while handlers run.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Threading;

internal class SynchronizedHandlerStack : Stack
{
    private static object __syncObject;
    internal static SynchronizedHandlerStack Instance;

    [SecuritySafeCritical]
    internal void PushHandler(EventHandler handler)
    {
        bool syncObjectEntered = false;
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            RuntimeHelpers.PrepareConstrainedRegions();
            Monitor.Enter(__syncObject, ref syncObjectEntered);
            // Preparing the delegate now lets it run inside the constrained region at shutdown.
            RuntimeHelpers.PrepareDelegate(handler);
            this.Push(handler);
        }
        finally
        {
            if (syncObjectEntered)
            {
                Monitor.Exit(__syncObject);
            }
        }
    }

    [SecurityCritical]
    static SynchronizedHandlerStack()
    {
        __syncObject = new object();
        Instance = new SynchronizedHandlerStack();
    }

    [SecuritySafeCritical]
    private SynchronizedHandlerStack()
    {
        // One handler serves both events, so if both fire the stored handlers run twice.
        EventHandler handler = new EventHandler(this.CurrentDomainUnloadProcessExit);
        AppDomain.CurrentDomain.DomainUnload += handler;
        AppDomain.CurrentDomain.ProcessExit += handler;
    }

    [PrePrepareMethod, SecurityCritical]
    private void CurrentDomainUnloadProcessExit(object sender, EventArgs e)
    {
        bool syncObjectEntered = false;
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            RuntimeHelpers.PrepareConstrainedRegions();
            Monitor.Enter(__syncObject, ref syncObjectEntered);
            // Stack enumeration yields the most recently pushed handler first, so handlers run in
            // reverse order of registration.
            foreach (EventHandler handler in this)
            {
                handler(sender, e);
            }
        }
        finally
        {
            if (syncObjectEntered)
            {
                Monitor.Exit(__syncObject);
            }
        }
    }
}
