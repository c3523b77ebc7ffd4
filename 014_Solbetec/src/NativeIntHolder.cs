/*
 * Owns a native counter block sized by NativeCounterBlock and obtained from Module1.b. It exposes
 * the block's first int as Value and its raw address through GetHandle.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public class NativeIntHolder : IDisposable
{
	private unsafe NativeCounterBlock* handle;

	public unsafe NativeIntHolder()
	{
		this.handle = (NativeCounterBlock*)Module1.b((uint)sizeof(NativeCounterBlock));
	}

	private void ReleaseManaged()
	{
		this.ReleaseNative();
	}

	private unsafe void ReleaseNative()
	{
		NativeCounterBlock* ptr = this.handle;
		if (ptr != null)
		{
			// The address 4 bytes into the block goes to Module1.a before the whole block goes to
			// Module1.b; the field is then nulled, so a second release skips both calls.
			Module1.a((NativeIndex*)((byte*)ptr + 4));
			Module1.b((void*)ptr);
		}
		this.handle = null;
	}

	public unsafe int Value
	{
		get
		{
			return *(int*)this.handle;
		}
		set
		{
			*(int*)this.handle = value;
		}
	}

	public unsafe NativeCounterBlock* GetHandle()
	{
		return this.handle;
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
