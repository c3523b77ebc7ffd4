/*
 * Keeps one process-wide stack of EventHandler callbacks to run at shutdown. The private
 * constructor subscribes OnShutdown to DomainUnload and ProcessExit on the single Instance.
 * SafePush and OnShutdown share one static lock, so a push cannot interleave with the shutdown
 * walk.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.ConstrainedExecution;
using System.Security.Policy;
using System.Runtime.Versioning;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Permissions;
using System.Threading;

internal class ShutdownHandlerStack : Stack
{
    private static object syncLock = new object();
    static internal readonly ShutdownHandlerStack Instance = new ShutdownHandlerStack();

    [SecuritySafeCritical]
    internal void SafePush(EventHandler handler)
    {
        bool lockTaken = false;
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            RuntimeHelpers.PrepareConstrainedRegions();
            Monitor.Enter(ShutdownHandlerStack.syncLock, ref lockTaken);
            // Prepares the handler ahead of time so that it is ready to run when shutdown comes.
            RuntimeHelpers.PrepareDelegate(handler);
            Push(handler);
        }
        finally
        {
            if (lockTaken)
            {
                Monitor.Exit(ShutdownHandlerStack.syncLock);
            }
        }
    }

    [SecuritySafeCritical]
    private ShutdownHandlerStack()
    {
        EventHandler handler = new EventHandler(OnShutdown);
        AppDomain.CurrentDomain.DomainUnload += handler;
        AppDomain.CurrentDomain.ProcessExit += handler;
    }

    [SecurityCritical, PrePrepareMethod]
    private void OnShutdown(object sender, EventArgs e)
    {
        bool lockTaken = false;
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            RuntimeHelpers.PrepareConstrainedRegions();
            Monitor.Enter(ShutdownHandlerStack.syncLock, ref lockTaken);
            // Enumerating a Stack yields the newest handler first and removes nothing. A handler
            // that throws ends the loop, and the finally block still releases the lock.
            foreach (EventHandler handler in this)
            {
                handler(sender, e);
            }
        }
        finally
        {
            if (lockTaken)
            {
                Monitor.Exit(ShutdownHandlerStack.syncLock);
            }
        }
    }
}
