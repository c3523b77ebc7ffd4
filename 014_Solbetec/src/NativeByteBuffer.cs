/*
 * Owns a native sbyte buffer pointer. On either branch of ReleaseResources it passes the pointer
 * to Module1.c and then sets the field to null.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

internal class NativeByteBuffer : SharedFlags, IDisposable
{
	private unsafe sbyte* buffer;

	private unsafe void ReleaseManaged()
	{
		Module1.c((void*)this.buffer);
	}

	private unsafe void ReleaseNative()
	{
		Module1.c((void*)this.buffer);
	}

	[HandleProcessCorruptedStateExceptions]
	protected virtual unsafe void ReleaseResources([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			Module1.c((void*)this.buffer);
			// Because the field is nulled after the call, a later release passes null rather than
			// the old address.
			this.buffer = null;
			return;
		}
		this.ReleaseNative();
		this.buffer = null;
	}

	public void Dispose()
	{
		this.ReleaseResources(true);
		GC.SuppressFinalize(this);
	}
}
