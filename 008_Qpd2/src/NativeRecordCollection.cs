/*
 * Allocates a 464-byte native record set that this object holds, and exposes its records and
 * embedded table through wrappers that do not own them. The constructor allocates, constructs in
 * place, and frees the raw memory in the finally block only if construction threw before flag was
 * set. A null allocation leaves recordSet null. Records are counted from two 32-bit values at
 * offsets 300 and 304, divided by 4. Disposing with either flag ends in ReleaseNative, either
 * directly or through Destroy.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;

public unsafe partial class NativeRecordCollection : IDisposable
{
	private NativeRecordSet* recordSet;

	public unsafe NativeRecordCollection()
	{
		NativeRecordSet* memory = (NativeRecordSet*)Module1.b(464u);
		NativeRecordSet* ptr;
		bool flag = false;
		try
		{
			if (memory != null)
			{
				ptr = Module1.a(memory);
			}
			else
			{
				ptr = null;
			}
			flag = true;
		}
		finally
		{
			if (!flag)
			{
				Module1.b(memory);
			}
		}
		recordSet = ptr;
	}

	private void Destroy()
	{
		ReleaseNative();
	}

	public unsafe NativeRecordSet* NativePointer => recordSet;

	public unsafe uint RecordCount
	{
		get
		{
			NativeHeader* header = (NativeHeader*)((byte*)recordSet + 300);
			return (uint)((*(int*)((byte*)header + 4) - *(int*)header) >> 2);
		}
	}

	public unsafe NativeRecord GetRecord(int index)
	{
		NativeRecordData* ptr = Module1.b(recordSet, index);
		if (ptr != null)
		{
			return new NativeRecord(ptr);
		}
		return null;
	}

	public unsafe NativeRecord FindRecord(int index)
	{
		NativeRecordData* ptr = Module1.a(recordSet, index);
		if (ptr != null)
		{
			return new NativeRecord(ptr);
		}
		return null;
	}

	public unsafe List<NativeRecord> GetAllRecords()
	{
		List<NativeRecord> records = new List<NativeRecord>();
		// The count is recomputed on every pass, and null entries are skipped, so the list can be
		// shorter than RecordCount.
		for (int index = 0; index < ((*(int*)((byte*)recordSet + 304) - *(int*)((byte*)recordSet + 300)) >> 2); index++)
		{
			NativeRecordData* ptr = Module1.b(recordSet, index);
			if (ptr != null)
			{
				records.Add(new NativeRecord(ptr));
			}
		}
		return records;
	}

	public unsafe uint Status => Module1.acx(recordSet);

	/// <summary>
	/// The table sits inside this collection's memory at offset 280, so the returned wrapper must
	/// not be used after that memory is released.
	/// </summary>
	public unsafe NativeTable Table => new NativeTable((NativeTableData*)((byte*)recordSet + 280));

	[HandleProcessCorruptedStateExceptions]
	protected virtual void Dispose10(bool disposing)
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
		Dispose10(disposing: true);
		GC.SuppressFinalize(this);
	}
}
