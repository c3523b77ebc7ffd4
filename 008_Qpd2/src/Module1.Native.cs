using System;

/// <summary>
/// The native half of Solbetec.Qpd2 that the wrappers call: heap, std::string, and the record
/// set, records, samples, row table and lists, kept in Crt blocks with their x86 layouts.
/// </summary>
internal static unsafe partial class Module1
{
	private const int RowSize = 96;

	internal static void* operator_new(uint size) => Crt.operator_new(size);

	internal static void operator_delete(void* p) => Crt.operator_delete(p);

	internal static void delete(void* p) => Crt.operator_delete(p);

	internal static void* b(uint size) => Crt.operator_new(size);

	internal static void b(void* p) => Crt.operator_delete(p);

	internal static void faw___Ctor(NativeHandleBlock* s, bool built, uint newSize) => StdString.Tidy(s, built, newSize);

	internal static void faw__assign(NativeHandleBlock* target, NativeHandleBlock* source, uint position, uint count) => StdString.Assign(target, source, position, count);

	// Vectors are StdVector's: begin, end and capacity end as 32-bit pointers.

	/// <summary>Grows the vector's storage to hold at least capacity elements.</summary>
	private static void Reserve(void* vector, int elementSize, int capacity)
	{
		int* v = (int*)vector;
		if ((v[2] - v[0]) / elementSize >= capacity)
			return;
		int used = v[1] - v[0];
		v[0] = (int)Crt.realloc((void*)v[0], (uint)(capacity * elementSize));
		v[1] = v[0] + used;
		v[2] = v[0] + capacity * elementSize;
	}

	// Lists

	/// <summary>Copies the values of source into target.</summary>
	internal static void a(NativeList* target, NativeList* source)
	{
		if (target == source)
			return;
		int count = StdVector.Count(source, 4);
		StdVector.Clear(target);
		Reserve(target, 4, count);
		if (count > 0)
			Crt.memcpy(StdVector.At(target, 0, 4), StdVector.At(source, 0, 4), (uint)count * 4);
		((int*)target)[1] = ((int*)target)[0] + count * 4;
	}

	private static bool ListsEqual(NativeList* left, NativeList* right)
	{
		int count = StdVector.Count(left, 4);
		return count == StdVector.Count(right, 4)
			&& (count == 0 || Crt.memcmp(StdVector.At(left, 0, 4), StdVector.At(right, 0, 4), (uint)count * 4) == 0);
	}

	// Rows

	internal static int e() => RowSize;

	/// <summary>Row constructor: field 0 and two empty lists.</summary>
	internal static NativeRowData* a(NativeRowData* row)
	{
		Crt.memset(row, 0, RowSize);
		return row;
	}

	internal static void DestroyRow(NativeRowData* row)
	{
		StdVector.Free((byte*)row + 16);
		StdVector.Free((byte*)row + 32);
	}

	private static bool RowsEqual(byte* left, byte* right)
	{
		return *(int*)(left + 8) == *(int*)(right + 8)
			&& ListsEqual((NativeList*)(left + 16), (NativeList*)(right + 16))
			&& ListsEqual((NativeList*)(left + 32), (NativeList*)(right + 32));
	}

	// Row table

	private static void* Rows(NativeTableData* table) => (byte*)table + 8;

	private static byte* Row(void* rows, int index) => (byte*)StdVector.At(rows, index, RowSize);

	internal static void a(NativeTableData* table, uint capacity) => Reserve(Rows(table), RowSize, (int)capacity);

	/// <summary>Inserts a new row with the field at position; -1 appends.</summary>
	internal static NativeRowData* a(NativeTableData* table, NativeRowData.RowField field, int position)
	{
		int count = StdVector.Count(Rows(table), RowSize);
		if (position > count)
			throw new ArgumentOutOfRangeException("position");
		if (position < 0)
			position = count;
		NativeRowData row;
		a(&row);
		*(int*)((byte*)&row + 8) = (int)field;
		StdVector.Insert(Rows(table), position, &row, RowSize);
		return (NativeRowData*)Row(Rows(table), position);
	}

	/// <summary>Index of the first row with the field, or -1.</summary>
	internal static int a(NativeTableData* table, NativeRowData.RowField field)
	{
		for (int i = 0; i < StdVector.Count(Rows(table), RowSize); i++)
			if (*(int*)(Row(Rows(table), i) + 8) == (int)field)
				return i;
		return -1;
	}

	/// <summary>Destroys every row and leaves the vector empty.</summary>
	internal static void a(NativeRowHeader* rows)
	{
		for (int i = 0; i < StdVector.Count(rows, RowSize); i++)
			DestroyRow((NativeRowData*)Row(rows, i));
		StdVector.Clear(rows);
	}

	internal static bool b(NativeTableData* left, NativeTableData* right)
	{
		int count = StdVector.Count(Rows(left), RowSize);
		if (count != StdVector.Count(Rows(right), RowSize))
			return false;
		for (int i = 0; i < count; i++)
			if (!RowsEqual(Row(Rows(left), i), Row(Rows(right), i)))
				return false;
		return true;
	}

	internal static bool a(NativeTableData* left, NativeTableData* right) => !b(left, right);

	// Records and samples: vectors of 32-bit pointers.

	private static void* Records(NativeRecordSet* set) => (byte*)set + 300;

	private static void* Samples(NativeRecordData* record) => (byte*)record + 80;

	/// <summary>The pointer at index of a pointer vector, or null.</summary>
	private static void* Pointer(void* vector, int index) =>
		index >= 0 && index < StdVector.Count(vector, 4) ? (void*)*(int*)StdVector.At(vector, index, 4) : null;

	/// <summary>Record set constructor: an empty table and no records.</summary>
	internal static NativeRecordSet* a(NativeRecordSet* set)
	{
		Crt.memset(set, 0, 464);
		return set;
	}

	/// <summary>The record at index, or null.</summary>
	internal static NativeRecordData* b(NativeRecordSet* set, int index) => (NativeRecordData*)Pointer(Records(set), index);

	/// <summary>The first record with the Id, or null.</summary>
	internal static NativeRecordData* a(NativeRecordSet* set, int id)
	{
		for (int i = 0; i < StdVector.Count(Records(set), 4); i++)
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
		for (int i = 0; i < StdVector.Count(Records(set), 4); i++)
		{
			NativeRecordData* record = b(set, i);
			for (int j = 0; record != null && j < StdVector.Count(Samples(record), 4); j++)
				status |= *(uint*)((byte*)a(record, j) + 12);
		}
		return status;
	}

	internal static void DestroyRecordSet(NativeRecordSet* set)
	{
		for (int i = 0; i < StdVector.Count(Records(set), 4); i++)
		{
			NativeRecordData* record = b(set, i);
			if (record == null)
				continue;
			for (int j = 0; j < StdVector.Count(Samples(record), 4); j++)
				Crt.free(a(record, j));
			StdVector.Free(Samples(record));
			Crt.free(record);
		}
		StdVector.Free(Records(set));
		NativeTableData* table = (NativeTableData*)((byte*)set + 280);
		a((NativeRowHeader*)Rows(table));
		StdVector.Free(Rows(table));
	}

	/// <summary>The sample at index, or null.</summary>
	internal static NativeSampleData* a(NativeRecordData* record, int index) => (NativeSampleData*)Pointer(Samples(record), index);

	/// <summary>Records are equal with the same Id, node type and samples (index, flags, value).</summary>
	internal static bool b(NativeRecordData* left, NativeRecordData* right)
	{
		int count = StdVector.Count(Samples(left), 4);
		if (*(long*)((byte*)left + 44) != *(long*)((byte*)right + 44) || count != StdVector.Count(Samples(right), 4))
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
