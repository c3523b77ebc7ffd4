/*
 * Wraps one 96-byte native table row, either allocating the row (owned) or viewing an existing one
 * (not owned). The allocating constructor uses the same allocate, construct and free-on-throw
 * steps as NativeRecordCollection. It then writes the field code as an int at offset 8 and copies
 * lists taken from the two NativeObject arguments into offsets 16 and 32. ownsRow records which
 * constructor built the instance, and Destroy forwards to ReleaseNative.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public unsafe partial class NativeRow : IDisposable
{
	private NativeRowData* row;

	private bool ownsRow;

	public unsafe NativeRow(NodeField field, NativeObject primary, NativeObject secondary)
	{
		ownsRow = true;
		NativeRowData* memory = (NativeRowData*)Module1.b(96u);
		NativeRowData* ptr;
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
		row = ptr;
		*(int*)((byte*)ptr + 8) = (int)field;
		// primary and secondary are dereferenced, so both must be non-null.
		NativeList* primaryList = (NativeList*)primary.c();
		Module1.a((NativeList*)((byte*)row + 16), primaryList);
		NativeList* secondaryList = (NativeList*)secondary.c();
		Module1.a((NativeList*)((byte*)row + 32), secondaryList);
	}

	public unsafe NativeRow(NativeRowData* data)
	{
		row = data;
		ownsRow = false;
	}

	private void Destroy()
	{
		ReleaseNative();
	}

	public unsafe NativeRowData* NativePointer => row;

	public bool OwnsRow
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get
		{
			return ownsRow;
		}
	}

	public int NativeSize => Module1.e();

	public unsafe NodeField Field
	{
		get
		{
			return (NodeField)(*(int*)((byte*)row + 8));
		}
		set
		{
			*(int*)((byte*)row + 8) = (int)value;
		}
	}

	/// <summary>
	/// Write-only; the list is copied in the same way as in the allocating constructor.
	/// </summary>
	public unsafe NativeObject PrimaryList
	{
		set
		{
			NativeList* list = (NativeList*)value.c();
			Module1.a((NativeList*)((byte*)row + 16), list);
		}
	}

	public unsafe NativeObject SecondaryList
	{
		set
		{
			NativeList* list = (NativeList*)value.c();
			Module1.a((NativeList*)((byte*)row + 32), list);
		}
	}

	[HandleProcessCorruptedStateExceptions]
	protected virtual void Dispose12(bool disposing)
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
		Dispose12(disposing: true);
		GC.SuppressFinalize(this);
	}
}
