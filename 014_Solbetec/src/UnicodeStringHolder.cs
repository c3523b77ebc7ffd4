/*
 * Copies a string into unmanaged memory as null-terminated UTF-16, writes the buffer address into
 * the caller's pointer, and frees the buffer with Marshal.FreeHGlobal on release.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

internal class UnicodeStringHolder : SharedFlags, IDisposable
{
	private IntPtr buffer;

	public unsafe UnicodeStringHolder(char** target, string text)
	{
		// A null text yields IntPtr.Zero, so the target is set to null and release frees nothing.
		IntPtr intPtr = Marshal.StringToHGlobalUni(text);
		this.buffer = intPtr;
		*target = (char*)this.buffer.ToPointer();
	}

	private void ReleaseManaged()
	{
		this.ReleaseNative();
	}

	private void ReleaseNative()
	{
		if (this.buffer != IntPtr.Zero)
		{
			Marshal.FreeHGlobal(this.buffer);
			this.buffer = IntPtr.Zero;
		}
	}

	[HandleProcessCorruptedStateExceptions]
	protected virtual void ReleaseResources([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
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
