/*
 * Wraps one native block. The constructor gets a pointer from Module1.b(12u) and keeps the result
 * of Module1.c on it, and release hands the block to two Module1.b overloads before clearing the
 * field.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public class NativeAllocation : IDisposable
{
	private unsafe NativeAllocationBlock* block;

	public unsafe NativeAllocation()
	{
		NativeAllocationBlock* ptr = (NativeAllocationBlock*)Module1.b(12u);
		bool flag = false;
		NativeAllocationBlock* block;
		try
		{
			if (ptr != null)
			{
				block = Module1.c(ptr);
				flag = true;
			}
			else
			{
				block = null;
				flag = true;
			}
		}
		finally
		{
			// Reached with flag false only when Module1.c throws; the pointer then goes to the
			// void* Module1.b overload and the exception continues.
			if (!flag)
			{
				Module1.b((void*)ptr);
			}
		}
		this.block = block;
	}

	private void ReleaseManaged()
	{
		this.ReleaseNative();
	}

	private unsafe void ReleaseNative()
	{
		NativeAllocationBlock* ptr = this.block;
		if (ptr != null)
		{
			Module1.b(ptr);
			Module1.b((void*)ptr);
		}
		// With the field null, a second release skips both calls.
		this.block = null;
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
