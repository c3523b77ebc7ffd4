/*
 * Keeps one process-wide stack of EventHandler callbacks that all run when the AppDomain unloads
 * or the process exits. The static constructor creates the lock and the single Instance, whose
 * constructor subscribes OnDomainUnload to both events. PushHandler and OnDomainUnload take the
 * same lock, and because Stack enumerates from the top, handlers run newest first.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Threading;

internal class DomainSafeStack : Stack
{
	private static object lockObject;

	internal static DomainSafeStack Instance;

	[SecuritySafeCritical()]
	internal void PushHandler(EventHandler handler)
	{
		bool flag = false;
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			RuntimeHelpers.PrepareConstrainedRegions();
			// The ref flag turns true only once the lock is held, so the finally block exits only
			// a lock this call actually took.
			Monitor.Enter(lockObject, ref flag);
			RuntimeHelpers.PrepareDelegate(handler);
			Push(handler);
		}
		finally
		{
			if (flag)
			{
				Monitor.Exit(lockObject);
			}
		}
	}

	[SecurityCritical()]
	static DomainSafeStack()
	{
		lockObject = new object();
		Instance = new DomainSafeStack();
	}

	[SecuritySafeCritical()]
	private DomainSafeStack()
	{
		EventHandler obj = new EventHandler(OnDomainUnload);
		AppDomain.CurrentDomain.DomainUnload += obj;
		AppDomain.CurrentDomain.ProcessExit += obj;
	}

	[SecurityCritical()]
	[PrePrepareMethod()]
	private void OnDomainUnload(object sender, EventArgs e)
	{
		IEnumerator enumerator;
		bool flag = false;
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			RuntimeHelpers.PrepareConstrainedRegions();
			Monitor.Enter(lockObject, ref flag);
			enumerator = GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					((EventHandler)enumerator.Current).Invoke(sender, e);
				}
			}
			finally
			{
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
		}
		finally
		{
			if (flag)
			{
				Monitor.Exit(lockObject);
			}
		}
	}
}
