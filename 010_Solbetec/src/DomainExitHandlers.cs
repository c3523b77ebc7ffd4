/*
 * Keeps a stack of EventHandler callbacks that run when the app domain unloads or the process
 * exits. The single Instance subscribes entryPoint to both events. Register pushes handlers under
 * a shared lock, and entryPoint calls them under that same lock.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Threading;

internal class DomainExitHandlers : Stack
{
	private static object sync;
	internal static DomainExitHandlers Instance;

	[SecuritySafeCritical]
	internal void Register(EventHandler eh)
	{
		bool lockTaken = false;
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			RuntimeHelpers.PrepareConstrainedRegions();
			Monitor.Enter(sync, ref lockTaken);
			// Prepares the handler ahead of time so that it can run inside the constrained region
			// at exit.
			RuntimeHelpers.PrepareDelegate(eh);
			Push(eh);
		}
		finally
		{
			if (lockTaken)
			{
				Monitor.Exit(sync);
			}
		}
	}

	[SecurityCritical]
	static DomainExitHandlers()
	{
		sync = new object();
		Instance = new DomainExitHandlers();
	}

	[SecuritySafeCritical]
	private DomainExitHandlers()
	{
		EventHandler eh = new EventHandler(entryPoint);
		AppDomain.CurrentDomain.DomainUnload += eh;
		AppDomain.CurrentDomain.ProcessExit += eh;
	}

	[SecurityCritical, PrePrepareMethod]
	private void entryPoint(object sender, EventArgs evArgs)
	{
		bool lockTaken = false;
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			RuntimeHelpers.PrepareConstrainedRegions();
			Monitor.Enter(sync, ref lockTaken);
			// A Stack enumerates the last pushed item first, so handlers run in reverse order of
			// registration.
			foreach (EventHandler handler in this)
			{
				((EventHandler) handler)((object) sender, evArgs);
			}
		}
		finally
		{
			if (lockTaken)
			{
				Monitor.Exit(sync);
			}
		}
	}
}
