/*
 * Wraps a native list of entry blocks. Both constructors get a block from Module1.b(1648u) and set
 * it up with Module1.b(ptr, source) or Module1.a(ptr); if that call throws, the raw pointer goes
 * back to the void* Module1.b overload. Entries walks the block to produce NativeEntry wrappers.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public partial class NativeEntryCollection : IDisposable
{
	private unsafe NativeEntryListBlock* list;

	public unsafe NativeEntryCollection(NativeEntryListBlock* source)
	{
		NativeEntryListBlock* ptr = (NativeEntryListBlock*)Module1.b(1648u);
		bool flag = false;
		NativeEntryListBlock* list;
		try
		{
			if (ptr != null)
			{
				list = Module1.b(ptr, source);
				flag = true;
			}
			else
			{
				list = null;
				flag = true;
			}
		}
		finally
		{
			if (!flag)
			{
				Module1.b((void*)ptr);
			}
		}
		this.list = list;
	}

	public unsafe NativeEntryCollection()
	{
		NativeEntryListBlock* ptr = (NativeEntryListBlock*)Module1.b(1648u);
		bool flag = false;
		NativeEntryListBlock* list;
		try
		{
			if (ptr != null)
			{
				list = Module1.a(ptr);
				flag = true;
			}
			else
			{
				list = null;
				flag = true;
			}
		}
		finally
		{
			if (!flag)
			{
				Module1.b((void*)ptr);
			}
		}
		this.list = list;
	}

	private void ReleaseManaged()
	{
		this.ReleaseNative();
	}

	/// <summary>
	/// Builds a new list on every read, so each call creates fresh NativeEntry objects that the
	/// caller must dispose.
	/// </summary>
	public unsafe List<NativeEntry> Entries
	{
		get
		{
			List<NativeEntry> entries = new List<NativeEntry>();
			int num = 0;
			NativeEntryListBlock* ptr = this.list;
			if (0 < *(int*)((byte*)ptr + 1636))
			{
				int num2 = 0;
				do
				{
					// An out-of-range index calls Module1.k and stops the walk, returning the
					// entries gathered so far.
					if (num < 0 || num >= *(int*)((byte*)ptr + 1636))
					{
						Module1.k();
						break;
					}
					// The first element's address is the 4-byte value at offset 1632, and elements
					// are 144 bytes apart; with a count of 3, the entries start at that address
					// plus 0, 144 and 288.
					NativeEntryBlock* entry = (NativeEntryBlock*)((byte*)*(int*)((byte*)ptr + 1632) + num2);
					entries.Add(new NativeEntry(entry));
					num++;
					num2 += 144;
					ptr = this.list;
				}
				while (num < *(int*)((byte*)ptr + 1636));
			}
			return entries;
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
