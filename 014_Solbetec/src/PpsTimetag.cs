/*
 * Wraps the native timetag block that Module1.Clone returns for the source pointer. Id is the int
 * at offset 0 and UpdateCount is the long at 24. The decoded, received and system times are native
 * timestamps at 8, 40 and 56, each turned into a UTC DateTime by ByteMarshaller.ToDateTime on
 * every read. Setters write into the block, and release passes the block to Module1.b and nulls
 * the field.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public class PpsTimetag : IDisposable
{
	private unsafe NativeTimetagBlock* timetag;

	public unsafe PpsTimetag(NativeTimetagBlock* source)
	{
		this.timetag = Module1.Clone(source);
	}

	private void ReleaseManaged()
	{
		this.ReleaseNative();
	}

	private unsafe void ReleaseNative()
	{
		Module1.b((void*)this.timetag);
		this.timetag = null;
	}

	public unsafe int Id
	{
		get
		{
			return *(int*)this.timetag;
		}
		set
		{
			*(int*)this.timetag = value;
		}
	}

	public unsafe DateTime DecodedTime
	{
		get
		{
			return ByteMarshaller.ToDateTime((NativeTimestamp*)((byte*)this.timetag + 8));
		}
	}

	public unsafe long UpdateCount
	{
		get
		{
			return *(long*)((byte*)this.timetag + 24);
		}
		set
		{
			*(long*)((byte*)this.timetag + 24) = value;
		}
	}

	public unsafe DateTime ReceivedTime
	{
		get
		{
			return ByteMarshaller.ToDateTime((NativeTimestamp*)((byte*)this.timetag + 40));
		}
	}

	public unsafe DateTime SystemTime
	{
		get
		{
			return ByteMarshaller.ToDateTime((NativeTimestamp*)((byte*)this.timetag + 56));
		}
	}

	/// <summary>
	/// Shows the update count, the decoded time and the system time; ReceivedTime is not included.
	/// </summary>
	public override unsafe string ToString()
	{
		DateTime systemTime = ByteMarshaller.ToDateTime((NativeTimestamp*)((byte*)this.timetag + 56));
		DateTime dateTime = ByteMarshaller.ToDateTime((NativeTimestamp*)((byte*)this.timetag + 8));
		long num = *(long*)((byte*)this.timetag + 24);
		return string.Format("PPS Timetag Update {0} decoded Time {1} systemTime {2}", num.ToString(), dateTime.ToString(), systemTime.ToString());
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
