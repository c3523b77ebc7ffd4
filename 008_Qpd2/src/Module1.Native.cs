using System;

/// <summary>
/// The native half of Solbetec.Qpd2 that the wrappers call: heap, std::string, and the record
/// set, records, samples, row table and lists, kept in Crt blocks with their x86 layouts.
/// </summary>
internal static unsafe partial class Module1
{
	private const uint RowSize = 96;

	internal static void* operator_new(uint size) => Crt.operator_new(size);

	internal static void operator_delete(void* p) => Crt.operator_delete(p);

	internal static void delete(void* p) => Crt.operator_delete(p);

	internal static void* b(uint size) => Crt.operator_new(size);

	internal static void b(void* p) => Crt.operator_delete(p);

	internal static void faw___Ctor(NativeHandleBlock* s, bool built, uint newSize) => StdString.Tidy(s, built, newSize);

	internal static void faw__assign(NativeHandleBlock* target, NativeHandleBlock* source, uint position, uint count) => StdString.Assign(target, source, position, count);

	// Vectors: begin, end and capacity end as 32-bit pointers.

	private static uint Count(void* vector, uint elementSize) => (uint)(((int*)vector)[1] - ((int*)vector)[0]) / elementSize;

	private static byte* At(void* vector, uint elementSize, int index) => (byte*)((int*)vector)[0] + index * elementSize;

	private static void Reserve(void* vector, uint elementSize, uint capacity)
	{
		int* v = (int*)vector;
		if ((uint)(v[2] - v[0]) / elementSize >= capacity)
			return;
		uint used = (uint)(v[1] - v[0]);
		byte* block = (byte*)Crt.malloc(capacity * elementSize);
		if (v[0] != 0)
		{
			Crt.memcpy(block, (void*)v[0], used);
			Crt.free((void*)v[0]);
		}
		v[0] = (int)block;
		v[1] = (int)(block + used);
		v[2] = (int)(block + capacity * elementSize);
	}

	/// <summary>Opens a zeroed slot at position (the end when negative) and returns it.</summary>
	private static byte* Insert(void* vector, uint elementSize, int position)
	{
		uint count = Count(vector, elementSize);
		if (position > count)
			throw new ArgumentOutOfRangeException("position");
		int* v = (int*)vector;
		if ((uint)(v[2] - v[0]) / elementSize == count)
			Reserve(vector, elementSize, Math.Max(4, count * 2));
		byte* slot = At(vector, elementSize, position < 0 ? (int)count : position);
		Crt.memmove(slot + elementSize, slot, (uint)((byte*)v[1] - slot));
		Crt.memset(slot, 0, elementSize);
		v[1] += (int)elementSize;
		return slot;
	}

	private static void FreeVector(void* vector)
	{
		Crt.free((void*)((int*)vector)[0]);
		Crt.memset(vector, 0, 12);
	}

	// Lists

	/// <summary>Copies the values of source into target.</summary>
	internal static void a(NativeList* target, NativeList* source)
	{
		if (target == source)
			return;
		uint count = Count(source, 4);
		((int*)target)[1] = ((int*)target)[0];
		Reserve(target, 4, count);
		if (count > 0)
			Crt.memcpy((void*)((int*)target)[0], (void*)((int*)source)[0], count * 4);
		((int*)target)[1] = ((int*)target)[0] + (int)(count * 4);
	}

	private static bool ListsEqual(NativeList* left, NativeList* right)
	{
		uint count = Count(left, 4);
		return count == Count(right, 4) && (count == 0 || Crt.memcmp(At(left, 4, 0), At(right, 4, 0), count * 4) == 0);
	}

	// Rows

	internal static int e() => (int)RowSize;

	/// <summary>Row constructor: field 0 and two empty lists.</summary>
	internal static NativeRowData* a(NativeRowData* row)
	{
		Crt.memset(row, 0, RowSize);
		return row;
	}

	internal static void DestroyRow(NativeRowData* row)
	{
		FreeVector((byte*)row + 16);
		FreeVector((byte*)row + 32);
	}

	private static bool RowsEqual(byte* left, byte* right)
	{
		return *(int*)(left + 8) == *(int*)(right + 8)
			&& ListsEqual((NativeList*)(left + 16), (NativeList*)(right + 16))
			&& ListsEqual((NativeList*)(left + 32), (NativeList*)(right + 32));
	}

	// Row table

	private static void* Rows(NativeTableData* table) => (byte*)table + 8;

	internal static void a(NativeTableData* table, uint capacity) => Reserve(Rows(table), RowSize, capacity);

	/// <summary>Inserts a new row with the field at position; -1 appends.</summary>
	internal static NativeRowData* a(NativeTableData* table, NativeRowData.RowField field, int position)
	{
		NativeRowData* row = a((NativeRowData*)Insert(Rows(table), RowSize, position));
		*(int*)((byte*)row + 8) = (int)field;
		return row;
	}

	/// <summary>Index of the first row with the field, or -1.</summary>
	internal static int a(NativeTableData* table, NativeRowData.RowField field)
	{
		uint count = Count(Rows(table), RowSize);
		for (int i = 0; i < count; i++)
			if (*(int*)(At(Rows(table), RowSize, i) + 8) == (int)field)
				return i;
		return -1;
	}

	/// <summary>Destroys every row and leaves the vector empty.</summary>
	internal static void a(NativeRowHeader* rows)
	{
		uint count = Count(rows, RowSize);
		for (int i = 0; i < count; i++)
			DestroyRow((NativeRowData*)At(rows, RowSize, i));
		((int*)rows)[1] = ((int*)rows)[0];
	}

	internal static bool b(NativeTableData* left, NativeTableData* right)
	{
		uint count = Count(Rows(left), RowSize);
		if (count != Count(Rows(right), RowSize))
			return false;
		for (int i = 0; i < count; i++)
			if (!RowsEqual(At(Rows(left), RowSize, i), At(Rows(right), RowSize, i)))
				return false;
		return true;
	}

	internal static bool a(NativeTableData* left, NativeTableData* right) => !b(left, right);

	// Records and samples

	private static void* Records(NativeRecordSet* set) => (byte*)set + 300;

	private static void* Samples(NativeRecordData* record) => (byte*)record + 80;

	/// <summary>Record set constructor: an empty table and no records.</summary>
	internal static NativeRecordSet* a(NativeRecordSet* set)
	{
		Crt.memset(set, 0, 464);
		return set;
	}

	/// <summary>The record at index, or null.</summary>
	internal static NativeRecordData* b(NativeRecordSet* set, int index)
	{
		return index >= 0 && index < Count(Records(set), 4) ? (NativeRecordData*)*(int*)At(Records(set), 4, index) : null;
	}

	/// <summary>The first record with the Id, or null.</summary>
	internal static NativeRecordData* a(NativeRecordSet* set, int id)
	{
		for (int i = 0; i < Count(Records(set), 4); i++)
		{
			NativeRecordData* record = b(set, i);
			if (record != null && *(int*)((byte*)record + 44) == id)
				return record;
		}
		return null;
	}

	/// <summary>The status of the set: the data flags of all its samples together.</summary>
	internal static uint acx(NativeRecordSet* set)
	{
		uint status = 0;
		for (int i = 0; i < Count(Records(set), 4); i++)
		{
			NativeRecordData* record = b(set, i);
			for (int j = 0; record != null && j < Count(Samples(record), 4); j++)
				status |= *(uint*)((byte*)a(record, j) + 12);
		}
		return status;
	}

	internal static void DestroyRecordSet(NativeRecordSet* set)
	{
		for (int i = 0; i < Count(Records(set), 4); i++)
		{
			NativeRecordData* record = b(set, i);
			if (record == null)
				continue;
			for (int j = 0; j < Count(Samples(record), 4); j++)
				Crt.free(a(record, j));
			FreeVector(Samples(record));
			Crt.free(record);
		}
		FreeVector(Records(set));
		NativeTableData* table = (NativeTableData*)((byte*)set + 280);
		a((NativeRowHeader*)Rows(table));
		FreeVector(Rows(table));
	}

	/// <summary>The sample at index, or null.</summary>
	internal static NativeSampleData* a(NativeRecordData* record, int index)
	{
		return index >= 0 && index < Count(Samples(record), 4) ? (NativeSampleData*)*(int*)At(Samples(record), 4, index) : null;
	}

	/// <summary>Records are equal with the same Id, node type and samples (index, flags, value).</summary>
	internal static bool b(NativeRecordData* left, NativeRecordData* right)
	{
		uint count = Count(Samples(left), 4);
		if (*(long*)((byte*)left + 44) != *(long*)((byte*)right + 44) || count != Count(Samples(right), 4))
			return false;
		for (int i = 0; i < count; i++)
		{
			byte* l = (byte*)a(left, i);
			byte* r = (byte*)a(right, i);
			if (*(long*)(l + 8) != *(long*)(r + 8) || *(float*)(l + 112) != *(float*)(r + 112))
				return false;
		}
		return true;
	}

	internal static bool a(NativeRecordData* left, NativeRecordData* right) => !b(left, right);
}
