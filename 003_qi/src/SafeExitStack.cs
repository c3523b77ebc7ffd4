/// <summary>
/// Process-wide stack of EventHandler callbacks that run when the app domain unloads or the process
/// exits. The static constructor creates the single Instance, and its private constructor attaches
/// RunHandlers to both DomainUnload and ProcessExit. SafePush and RunHandlers both take the static
/// syncRoot lock, so a push cannot interleave with a run. Callbacks run in stack order, so the last
/// one pushed runs first.
/// </summary>
internal class SafeExitStack : System.Collections.Stack
{
    private static object syncRoot = new object();
    internal static SafeExitStack Instance;

    [System.Security.SecuritySafeCritical]
    internal void SafePush(System.EventHandler eventhandler)
    {
        bool lockTaken = false;
        // This marks the try as a constrained execution region, so the finally that releases the
        // lock is prepared ahead of time and can still run under resource pressure.
        global::System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
            // Enter sets lockTaken, so the finally calls Exit only when the lock was actually
            // acquired.
            global::System.Threading.Monitor.Enter(SafeExitStack.syncRoot, ref lockTaken);
            // Prepares the handler's target for a constrained region before it is stored, so it
            // can be invoked at shutdown.
            global::System.Runtime.CompilerServices.RuntimeHelpers.PrepareDelegate((global::System.Delegate)eventhandler);
            this.Push((object)eventhandler);
        }
        finally
        {
            if (lockTaken)
                global::System.Threading.Monitor.Exit(SafeExitStack.syncRoot);
        }
    }

    [System.Security.SecurityCritical]
    static SafeExitStack() => SafeExitStack.Instance = new SafeExitStack();

    [System.Security.SecuritySafeCritical]
    private SafeExitStack()
    {
        System.EventHandler eventHandler = new System.EventHandler(this.RunHandlers);
        System.AppDomain.CurrentDomain.DomainUnload += eventHandler;
        System.AppDomain.CurrentDomain.ProcessExit += eventHandler;
    }

    [System.Runtime.ConstrainedExecution.PrePrepareMethod]
    [System.Security.SecurityCritical]
    private void RunHandlers(object sender, System.EventArgs args)
    {
        bool lockTaken = false;
        global::System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
            global::System.Threading.Monitor.Enter(SafeExitStack.syncRoot, ref lockTaken);
            // Stack enumeration starts at the top, so if A is pushed and then B, B runs before A.
            System.Collections.IEnumerator enumerator = this.GetEnumerator();
            try
            {
                // If a handler throws, the loop stops, but both finally blocks still dispose the
                // enumerator and release the lock.
                while (enumerator.MoveNext())
                    ((System.EventHandler)enumerator.Current)(sender, args);
            }
            finally
            {
                System.IDisposable disposable = enumerator as System.IDisposable;
                disposable?.Dispose();
            }
        }
        finally
        {
            if (lockTaken)
                global::System.Threading.Monitor.Exit(SafeExitStack.syncRoot);
        }
    }
}
