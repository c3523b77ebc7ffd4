/*
 * Holds a native handle pointer that starts null; every dispose path, including ReleaseManaged,
 * ends in ReleaseNative.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public partial class NativeHandleHolder : IDisposable
{
	private unsafe NativeHandleBlock* handle;

	public unsafe NativeHandleHolder()
	{
		this.handle = null;
	}

	private void ReleaseManaged()
	{
		this.ReleaseNative();
	}

	[HandleProcessCorruptedStateExceptions]
	protected virtual void ReleaseResources([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		// Both values of disposing lead to the same ReleaseNative call.
		if (disposing)
		{
			this.ReleaseNative();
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
