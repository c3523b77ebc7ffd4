/*
 * Wraps the native pulse block that Module1.Clone returns for the source pointer. Id is the int at
 * offset 0 and UpdateCount is the long at 8. The pulse and system times are native timestamps at
 * 24 and 40, converted to UTC DateTime by ByteMarshaller.ToDateTime on each read. Setters write
 * straight into the block.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public class PpsPulse : IDisposable
{
	private unsafe NativePulseBlock* pulse;

	public unsafe PpsPulse(NativePulseBlock* source)
	{
		this.pulse = Module1.Clone(source);
	}

	private void ReleaseManaged()
	{
		this.ReleaseNative();
	}

	private unsafe void ReleaseNative()
	{
		Module1.b((void*)this.pulse);
		this.pulse = null;
	}

	public unsafe int Id
	{
		get
		{
			return *(int*)this.pulse;
		}
		set
		{
			*(int*)this.pulse = value;
		}
	}

	public unsafe long UpdateCount
	{
		get
		{
			return *(long*)((byte*)this.pulse + 8);
		}
		set
		{
			*(long*)((byte*)this.pulse + 8) = value;
		}
	}

	public unsafe DateTime PpsTime
	{
		get
		{
			return ByteMarshaller.ToDateTime((NativeTimestamp*)((byte*)this.pulse + 24));
		}
	}

	public unsafe DateTime SystemTime
	{
		get
		{
			return ByteMarshaller.ToDateTime((NativeTimestamp*)((byte*)this.pulse + 40));
		}
	}

	/// <summary>
	/// Reads the system time first but prints the pulse time before it; the dates use the current
	/// culture's DateTime format.
	/// </summary>
	public override unsafe string ToString()
	{
		DateTime systemTime = ByteMarshaller.ToDateTime((NativeTimestamp*)((byte*)this.pulse + 40));
		DateTime dateTime = ByteMarshaller.ToDateTime((NativeTimestamp*)((byte*)this.pulse + 24));
		long num = *(long*)((byte*)this.pulse + 8);
		return string.Format("PPS pulse Update {0} pps Time {1} systemTime {2}", num.ToString(), dateTime.ToString(), systemTime.ToString());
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
