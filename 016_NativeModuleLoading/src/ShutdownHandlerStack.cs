/*
 * Keeps a process-wide stack of shutdown callbacks and runs them when the application domain
 * unloads or the process exits. Registering and running take the same lock, so no handler can be
 * pushed while the stack is being run.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Threading;

internal class ShutdownHandlerStack : Stack
{
	private static object _syncRoot;

	internal static ShutdownHandlerStack Instance;

	[SecuritySafeCritical]
	internal void RegisterShutdownHandler(EventHandler handler)
	{
		bool flag = false;
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			Monitor.Enter(_syncRoot, ref flag);
			// Prepares the handler ahead of time so that it can run within the constrained
			// shutdown region.
			RuntimeHelpers.PrepareDelegate(handler);
			Push(handler);
		}
		finally
		{
			if (flag)
			{
				Monitor.Exit(_syncRoot);
			}
		}
	}

	[SecurityCritical]
	static ShutdownHandlerStack()
	{
		_syncRoot = new object();
		Instance = new ShutdownHandlerStack();
	}

	[SecuritySafeCritical]
	private ShutdownHandlerStack()
	{
		EventHandler value = OnShutdown;
		AppDomain currentDomain = AppDomain.CurrentDomain;
		currentDomain.DomainUnload += value;
		AppDomain currentDomain2 = AppDomain.CurrentDomain;
		currentDomain2.ProcessExit += value;
	}

	[PrePrepareMethod]
	[SecurityCritical]
	private void OnShutdown(object sender, EventArgs e)
	{
		bool flag = false;
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			Monitor.Enter(_syncRoot, ref flag);
			// Stack enumeration is last-in first-out, so handlers run in reverse order of
			// registration; they are not popped, so every event runs all of them.
			foreach (EventHandler item in this)
			{
				item(sender, e);
			}
		}
		finally
		{
			if (flag)
			{
				Monitor.Exit(_syncRoot);
			}
		}
	}
}
