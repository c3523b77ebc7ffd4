/*
 * Keeps a process-wide stack of EventHandler delegates and runs them all when the application
 * domain unloads or the process exits. The static constructor creates the lock and the single
 * Instance, whose private constructor subscribes OnExit to both AppDomain events. Register pushes
 * a handler under the lock, and OnExit invokes every handler under the same lock, so a
 * registration cannot interleave with a run. Handlers run from the most recently registered to the
 * first.
 */
using System;
using System.Collections.Generic;

internal class EventHandlerStack : System.Collections.Stack
{
    /// <summary>
    /// Static lock shared by Register and OnExit; the static constructor creates it before
    /// Instance, so it exists before any call can use it.
    /// </summary>
    private static object _IntLock;
    internal static EventHandlerStack Instance;

    [System.Security.SecuritySafeCritical]
    internal void Register(EventHandler handler)
    {
        // Monitor.Enter sets lockTaken only once the lock is held, so the finally block releases
        // the lock only in that case.
        bool lockTaken = false;
        System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
            System.Threading.Monitor.Enter(_IntLock, ref lockTaken);
            // Prepares the delegate ahead of time so that OnExit can invoke it inside a
            // constrained execution region.
            System.Runtime.CompilerServices.RuntimeHelpers.PrepareDelegate(handler);
            this.Push(handler);
        }
        finally
        {
            if (lockTaken)
            {
                System.Threading.Monitor.Exit(_IntLock);
            }
        }
    }

    [System.Security.SecurityCritical]
    static EventHandlerStack()
    {
        _IntLock = new object();
        Instance = new EventHandlerStack();
    }

    [System.Security.SecuritySafeCritical]
    private EventHandlerStack()
    {
        // One delegate serves both events, and the stack is not emptied after a run, so every
        // handler runs once for each of these events that is raised.
        EventHandler event_handler = new EventHandler(this.OnExit);
        AppDomain.CurrentDomain.DomainUnload += event_handler;
        AppDomain.CurrentDomain.ProcessExit += event_handler;
    }

    [System.Runtime.ConstrainedExecution.PrePrepareMethod, System.Security.SecurityCritical]
    private void OnExit(object sender, EventArgs eventArgs)
    {
        bool lockTaken = false;
        System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
            System.Threading.Monitor.Enter(_IntLock, ref lockTaken);
            // A Stack enumerates from the top down, so the last handler registered runs first; a
            // handler that throws stops the remaining ones, and the outer finally still releases
            // the lock.
            System.Collections.IEnumerator enumerator = this.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    ((EventHandler)enumerator.Current).Invoke(sender, eventArgs);
                }
            }
            finally
            {
                IDisposable disposable;
                disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }
        finally
        {
            if (lockTaken)
            {
                System.Threading.Monitor.Exit(_IntLock);
            }
        }
    }
}
