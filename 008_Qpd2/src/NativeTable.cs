/*
 * Non-owning view of a native table whose rows are 96-byte records in one contiguous array, with
 * begin and end pointers at offsets 8 and 12. The row wrappers it returns are non-owning views
 * into that array. Disposal does nothing.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public unsafe class NativeTable : IDisposable
{
	private NativeTableData* table;

	public unsafe NativeTable(NativeTableData* data)
	{
		table = data;
	}

	public unsafe NativeTableData* NativePointer => table;

	/// <summary>
	/// Example: begin 0x2000 and end 0x2120 give 0x120 / 96 = 3 rows.
	/// </summary>
	public unsafe int RowCount => (*(int*)((byte*)table + 8 + 4) - *(int*)((byte*)table + 8)) / 96;

	public unsafe void SetCapacity(int capacity)
	{
		Module1.a(table, (uint)capacity);
	}

	public unsafe NativeRow InsertRow(NodeField field, int position)
	{
		return new NativeRow(Module1.a(table, (NativeRowData.RowField)field, position));
	}

	public unsafe NativeRow AddRow(NodeField field)
	{
		return new NativeRow(Module1.a(table, (NativeRowData.RowField)field, -1));
	}

	public unsafe NativeRow GetRow(int index)
	{
		// Computes the row address straight from the begin pointer, so index must lie in 0 to
		// RowCount - 1.
		return new NativeRow((NativeRowData*)(index * 96 + *(int*)((byte*)table + 8)));
	}

	public unsafe int IndexOfField(NodeField field)
	{
		return Module1.a(table, (NativeRowData.RowField)field);
	}

	public unsafe void Clear()
	{
		Module1.a((NativeRowHeader*)((byte*)table + 8));
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public static unsafe bool operator ==(NativeTable left, NativeTable right)
	{
		NativeTableData* ptr = right.table;
		return Module1.b(left.table, ptr);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public static unsafe bool operator !=(NativeTable left, NativeTable right)
	{
		NativeTableData* ptr = right.table;
		return Module1.a(left.table, ptr);
	}

	[HandleProcessCorruptedStateExceptions]
	protected virtual void Dispose11(bool disposing)
	{
	}

	public void Dispose()
	{
		Dispose11(disposing: true);
		GC.SuppressFinalize(this);
	}
}
