/*
 * Wraps a native path handle on top of NativeCollection. Release detaches the base list by
 * attaching null, and Destroy and Dispose2 both go through Release.
 */
using System;
using System.Reflection;
using System.Runtime.ExceptionServices;

[DefaultMember("Item")]
public partial class PathNode : NativeCollection, ICloneable, IDisposable
{
	private void Destroy()
	{
		this.Release();
	}

	private unsafe void Release()
	{
		this.Attach(null);
	}

	public new unsafe NativePathHandle* native
	{
		get
		{
			return this.pathHandle;
		}
	}

	public unsafe NativePathHandle* Detach()
	{
		this.ownsNative = false;
		return this.pathHandle;
	}

	public unsafe bool GC_flag
	{
		get
		{
			// Reads byte 12 of the handle; any nonzero value reads as true.
			return *(byte*)((byte*)this.pathHandle + 12) != 0;
		}
		set
		{
			*(bool*)((byte*)this.pathHandle + 12) = value;
		}
	}

	[HandleProcessCorruptedStateExceptions]
	protected virtual void Dispose2(bool disposing)
	{
		this.Release();
	}

	public void Dispose()
	{
		this.Dispose2(true);
		GC.SuppressFinalize(this);
	}
}
