/*
 * Relays progress events from an internal ProgressSource to StatusChanged subscribers, and exposes
 * processing counters and a batch size. The constructor sets batchSize to 500000 and hands
 * OnSourceProgress to the source. OnSourceProgress re-raises each event with this host as sender,
 * whereas OnStatusChanged passes the caller's sender through unchanged. Adding and removing
 * handlers is synchronized on the instance. Dispose runs Cleanup whichever disposing flag is
 * passed.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using Solbetec.Progress;

public partial class QpdOperationHost : IDisposable
{
	private ProgressSource.ProgressHandler statusChanged;

	private ProgressSource progressSource;

	private uint batchSize;

	private uint totalCount;

	private uint processedCount;

	private uint flaggedCount;

	private bool debugEnabled;

	public event ProgressSource.ProgressHandler StatusChanged
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			statusChanged = (ProgressSource.ProgressHandler)Delegate.Combine(statusChanged, value);
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			statusChanged = (ProgressSource.ProgressHandler)Delegate.Remove(statusChanged, value);
		}
	}

	public uint TotalCount => totalCount;

	public uint ProcessedCount => processedCount;

	public uint FlaggedCount => flaggedCount;

	public uint BatchSize
	{
		get
		{
			return batchSize;
		}
		set
		{
			batchSize = value;
		}
	}

	public QpdOperationHost()
	{
		debugEnabled = false;
		batchSize = 500000u;
		progressSource = new ProgressSource();
		progressSource.a(new ProgressSource.ProgressHandler(OnSourceProgress));
	}

	protected void OnStatusChanged(object sender, ProgressEventArgs e)
	{
		// Copying the delegate first means an unsubscribe on another thread between the null check
		// and the call cannot leave a null handler.
		ProgressSource.ProgressHandler handler = statusChanged;
		if (handler != null)
		{
			handler.Invoke(sender, e);
		}
	}

	public void EnableDebugging()
	{
		Console.WriteLine("QpdOperations: Dubug information enabled");
		debugEnabled = true;
	}

	private void OnSourceProgress(object sender, ProgressEventArgs e)
	{
		ProgressSource.ProgressHandler handler = statusChanged;
		if (handler != null)
		{
			handler.Invoke(this, e);
		}
	}

	[HandleProcessCorruptedStateExceptions]
	protected virtual void Dispose9(bool disposing)
	{
		if (disposing)
		{
			Cleanup();
		}
		else
		{
			Cleanup();
		}
	}

	public void Dispose()
	{
		Dispose9(disposing: true);
		GC.SuppressFinalize(this);
	}
}
