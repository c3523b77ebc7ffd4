/*
 * Non-owning view of a native sample. Index is the int at offset 8, Flags is the DataFlags mask at
 * offset 12, and Value is the float at offset 112. Disposal does nothing.
 */
using System;
using System.Runtime.ExceptionServices;

public unsafe class NativeSample : IDisposable
{
	private NativeSampleData* sample;

	public unsafe NativeSample(NativeSampleData* data)
	{
		sample = data;
	}

	private void Destroy()
	{
	}

	private void ReleaseNative()
	{
	}

	public unsafe NativeSampleData* NativePointer => sample;

	public unsafe int Index
	{
		get
		{
			return *(int*)((byte*)sample + 8);
		}
		set
		{
			*(int*)((byte*)sample + 8) = value;
		}
	}

	public unsafe uint Flags
	{
		get
		{
			// The int-to-uint cast keeps the bits, so statusManualEdit (-2147483648) reads back as
			// 0x80000000.
			return (uint)(*(int*)((byte*)sample + 12));
		}
		set
		{
			*(int*)((byte*)sample + 12) = (int)value;
		}
	}

	public unsafe float Value
	{
		get
		{
			float value = *(float*)((byte*)sample + 112);
			return value;
		}
		set
		{
			*(float*)((byte*)sample + 112) = value;
		}
	}

	[HandleProcessCorruptedStateExceptions]
	protected virtual void Dispose14(bool disposing)
	{
		if (disposing)
		{
			Destroy();
		}
		else
		{
			ReleaseNative();
		}
	}

	public void Dispose()
	{
		Dispose14(disposing: true);
		GC.SuppressFinalize(this);
	}
}
