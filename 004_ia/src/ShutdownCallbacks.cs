/*
 * Keeps a process-wide stack of EventHandler callbacks and runs them when the current AppDomain
 * unloads or the process exits. The static constructor creates the lock before the single
 * Instance, and that instance's constructor subscribes OnShutdown to both events. Register and
 * OnShutdown take the same lock, so no handler can be pushed while the stack is being walked.
 * Because a Stack enumerates from the top, handlers run in reverse order of registration.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Threading;

internal class ShutdownCallbacks : Stack
{
	private static object syncRoot;

	internal static ShutdownCallbacks Instance;

	[SecuritySafeCritical]
	internal void Register(EventHandler handler)
	{
		bool lockTaken = false;
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			RuntimeHelpers.PrepareConstrainedRegions();
			Monitor.Enter(syncRoot, ref lockTaken);
			// Prepares the handler ahead of time, so invoking it during shutdown needs no
			// compilation at that moment.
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
	static ShutdownCallbacks()
	{
		syncRoot = new object();
		Instance = new ShutdownCallbacks();
	}

	[SecuritySafeCritical]
	private ShutdownCallbacks()
	{
		EventHandler value = OnShutdown;
		AppDomain.CurrentDomain.DomainUnload += value;
		AppDomain.CurrentDomain.ProcessExit += value;
	}

	[SecurityCritical]
	[PrePrepareMethod]
	private void OnShutdown(object sender, EventArgs e)
	{
		bool lockTaken = false;
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			RuntimeHelpers.PrepareConstrainedRegions();
			Monitor.Enter(syncRoot, ref lockTaken);
			IEnumerator enumerator = GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					((EventHandler)enumerator.Current)(sender, e);
				}
			}
			finally
			{
				if (enumerator is IDisposable disposable)
				{
					disposable.Dispose();
				}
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
}
