/*
 * A read-only view of one native entry block. The constructor stores the pointer that
 * Module1.Clone returns for the source, each property reads a value at a fixed byte offset in that
 * block, and release passes the pointer to Module1.b and nulls it. Getters dereference the stored
 * pointer directly, so they must only be used before Dispose.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public class NativeEntry : IDisposable
{
	private unsafe NativeEntryBlock* entry;

	public unsafe NativeEntry(NativeEntryBlock* source)
	{
		this.entry = Module1.Clone(source);
	}

	private void ReleaseManaged()
	{
		this.ReleaseNative();
	}

	private unsafe void ReleaseNative()
	{
		Module1.b((void*)this.entry);
		this.entry = null;
	}

	/// <summary>
	/// Value1 to Value4 are doubles at offsets 0, 8, 16 and 24; Index follows at 32 and the two
	/// flag words at 36 and 40.
	/// </summary>
	public unsafe double Value1
	{
		get
		{
			return *(double*)this.entry;
		}
	}

	public unsafe double Value2
	{
		get
		{
			return *(double*)((byte*)this.entry + 8);
		}
	}

	public unsafe double Value3
	{
		get
		{
			return *(double*)((byte*)this.entry + 16);
		}
	}

	public unsafe double Value4
	{
		get
		{
			return *(double*)((byte*)this.entry + 24);
		}
	}

	public unsafe int Index
	{
		get
		{
			return *(int*)((byte*)this.entry + 32);
		}
	}

	public unsafe uint Flags1
	{
		get
		{
			// The signed int is reinterpreted as unsigned, so a stored -1 reads as 4294967295.
			return (uint)(*(int*)((byte*)this.entry + 36));
		}
	}

	public unsafe uint Flags2
	{
		get
		{
			return (uint)(*(int*)((byte*)this.entry + 40));
		}
	}

	/// <summary>
	/// Bytes 44 to 47 are not read; Value5 to Value13 continue every 8 bytes from 48 up to 112.
	/// </summary>
	public unsafe double Value5
	{
		get
		{
			return *(double*)((byte*)this.entry + 48);
		}
	}

	public unsafe double Value6
	{
		get
		{
			return *(double*)((byte*)this.entry + 56);
		}
	}

	public unsafe double Value7
	{
		get
		{
			return *(double*)((byte*)this.entry + 64);
		}
	}

	public unsafe double Value8
	{
		get
		{
			return *(double*)((byte*)this.entry + 72);
		}
	}

	public unsafe double Value9
	{
		get
		{
			return *(double*)((byte*)this.entry + 80);
		}
	}

	public unsafe double Value10
	{
		get
		{
			return *(double*)((byte*)this.entry + 88);
		}
	}

	public unsafe double Value11
	{
		get
		{
			return *(double*)((byte*)this.entry + 96);
		}
	}

	public unsafe double Value12
	{
		get
		{
			return *(double*)((byte*)this.entry + 104);
		}
	}

	public unsafe double Value13
	{
		get
		{
			return *(double*)((byte*)this.entry + 112);
		}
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
