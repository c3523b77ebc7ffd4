/*
 * Owns one native record block obtained from Module1.b, hands its address to native code through
 * GetHandle, and reads fields back at fixed byte offsets. Release passes the block to Module1.b
 * and nulls the field, so neither the getters nor any address from GetHandle may be used after
 * Dispose.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public class NativeRecord : IDisposable
{
	private unsafe NativeRecordBlock* record;

	/// <summary>
	/// A new, zeroed native record for the native side to fill through GetHandle.
	/// </summary>
	public unsafe NativeRecord()
	{
		this.record = (NativeRecordBlock*)Module1.b((uint)sizeof(NativeRecordBlock));
	}

	private void ReleaseManaged()
	{
		this.ReleaseNative();
	}

	private unsafe void ReleaseNative()
	{
		Module1.b((void*)this.record);
		this.record = null;
	}

	/// <summary>
	/// Ints are read at offsets 0, 4 and 8 and then at 76 to 88; bytes 12 to 75 are not exposed
	/// here.
	/// </summary>
	public unsafe int IntValue1
	{
		get
		{
			return *(int*)this.record;
		}
	}

	public unsafe int IntValue2
	{
		get
		{
			return *(int*)((byte*)this.record + 4);
		}
	}

	public unsafe int IntValue3
	{
		get
		{
			return *(int*)((byte*)this.record + 8);
		}
	}

	public unsafe int IntValue4
	{
		get
		{
			return *(int*)((byte*)this.record + 76);
		}
	}

	public unsafe int IntValue5
	{
		get
		{
			return *(int*)((byte*)this.record + 80);
		}
	}

	public unsafe int IntValue6
	{
		get
		{
			return *(int*)((byte*)this.record + 84);
		}
	}

	public unsafe int IntValue7
	{
		get
		{
			return *(int*)((byte*)this.record + 88);
		}
	}

	/// <summary>
	/// Doubles follow at offsets 128, 136 and 144, then two floats at 152 and 156.
	/// </summary>
	public unsafe double DoubleValue1
	{
		get
		{
			return *(double*)((byte*)this.record + 128);
		}
	}

	public unsafe double DoubleValue2
	{
		get
		{
			return *(double*)((byte*)this.record + 136);
		}
	}

	public unsafe double DoubleValue3
	{
		get
		{
			return *(double*)((byte*)this.record + 144);
		}
	}

	public unsafe float FloatValue1
	{
		get
		{
			return *(float*)((byte*)this.record + 152);
		}
	}

	public unsafe float FloatValue2
	{
		get
		{
			return *(float*)((byte*)this.record + 156);
		}
	}

	/// <summary>
	/// Returns the owned pointer itself; the caller does not take ownership.
	/// </summary>
	public unsafe NativeRecordBlock* GetHandle()
	{
		return this.record;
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
