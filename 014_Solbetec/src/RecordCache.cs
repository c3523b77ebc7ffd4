/*
 * A disposable dictionary of NativeRecord objects keyed by integer; the constructor, Reset and
 * every release path only clear it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

[DefaultMember("Item")]
public class RecordCache : Dictionary<int, NativeRecord>, IDisposable
{
	public RecordCache()
	{
		this.Reset();
	}

	private void ReleaseManaged()
	{
		this.ReleaseNative();
	}

	private void ReleaseNative()
	{
		this.Reset();
	}

	public void Reset()
	{
		// Clear removes entries without calling Dispose on the records, so their native blocks
		// stay with whoever holds them.
		this.Clear();
	}

	public NativeRecord GetRecord(int key)
	{
		NativeRecord record = null;
		record = new NativeRecord();
		NativeRecord result;
		// A missing key returns null, not an empty record.
		if (base.TryGetValue(key, out record))
		{
			result = record;
		}
		else
		{
			result = null;
		}
		return result;
	}

	[HandleProcessCorruptedStateExceptions]
	protected virtual void ReleaseResources([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			this.ReleaseManaged();
			return;
		}
		this.ReleaseNative();
	}

	public void Dispose()
	{
		this.ReleaseResources(true);
		GC.SuppressFinalize(this);
	}
}
