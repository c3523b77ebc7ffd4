/*
 * Wraps a pointer to a native record that the caller supplies, without allocating or copying the
 * record, and reads and writes fields at fixed byte offsets. Id is the int at offset 44 and
 * NodeType the int at offset 48. SampleCount reads two 32-bit values at offsets 80 and 84 as the
 * begin and end of an array and counts its 4-byte entries. Destroy and ReleaseNative are empty, so
 * disposing frees nothing.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public unsafe class NativeRecord : IDisposable
{
	private NativeRecordData* record;

	public unsafe NativeRecord(NativeRecordData* data)
	{
		record = data;
	}

	private void Destroy()
	{
	}

	private void ReleaseNative()
	{
	}

	public unsafe NativeRecordData* NativePointer => record;

	public unsafe int Id
	{
		get
		{
			return *(int*)((byte*)record + 44);
		}
		set
		{
			*(int*)((byte*)record + 44) = value;
		}
	}

	public unsafe NodeType NodeType
	{
		get
		{
			return (NodeType)(*(int*)((byte*)record + 48));
		}
		set
		{
			*(int*)((byte*)record + 48) = (int)value;
		}
	}

	public unsafe uint SampleCount
	{
		get
		{
			NativeRecordSamples* samples = (NativeRecordSamples*)((byte*)record + 80);
			// Example: begin 0x1000 and end 0x1010 give 16 >> 2 = 4 samples.
			return (uint)((*(int*)((byte*)samples + 4) - *(int*)samples) >> 2);
		}
	}

	public unsafe NativeSample GetSample(int index)
	{
		NativeSampleData* ptr = Module1.a(record, index);
		if (ptr != null)
		{
			return new NativeSample(ptr);
		}
		return null;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public static unsafe bool operator ==(NativeRecord left, NativeRecord right)
	{
		// Both operands are dereferenced, so neither may be null.
		NativeRecordData* ptr = right.record;
		return Module1.b(left.record, ptr);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public static unsafe bool operator !=(NativeRecord left, NativeRecord right)
	{
		NativeRecordData* ptr = right.record;
		return Module1.a(left.record, ptr);
	}

	[HandleProcessCorruptedStateExceptions]
	protected virtual void Dispose13(bool disposing)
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
		Dispose13(disposing: true);
		GC.SuppressFinalize(this);
	}
}
