using System.Runtime.InteropServices;

// The native structs of the record set, its records, samples and row table, with the x86 sizes
// their offsets imply. Vectors are three 32-bit pointers: begin, end and capacity end.

/// <summary>The record set: the row table at +280, the vector of record pointers at +300.</summary>
[StructLayout(LayoutKind.Sequential, Size = 464)]
public struct NativeRecordSet
{
}

/// <summary>A record: Id at +44, NodeType at +48, the vector of sample pointers at +80.</summary>
[StructLayout(LayoutKind.Sequential, Size = 92)]
public struct NativeRecordData
{
}

/// <summary>The sample pointer vector of a record.</summary>
[StructLayout(LayoutKind.Sequential, Size = 12)]
public struct NativeRecordSamples
{
}

/// <summary>The record pointer vector of a record set.</summary>
[StructLayout(LayoutKind.Sequential, Size = 12)]
public struct NativeHeader
{
}

/// <summary>A sample: index at +8, flags at +12, value (float) at +112.</summary>
[StructLayout(LayoutKind.Sequential, Size = 116)]
public struct NativeSampleData
{
}

/// <summary>The row table: the vector of 96-byte rows at +8.</summary>
[StructLayout(LayoutKind.Sequential, Size = 20)]
public struct NativeTableData
{
}

/// <summary>The row vector of a table.</summary>
[StructLayout(LayoutKind.Sequential, Size = 12)]
public struct NativeRowHeader
{
}

/// <summary>A row: field at +8, the primary list at +16, the secondary list at +32.</summary>
[StructLayout(LayoutKind.Sequential, Size = 96)]
public struct NativeRowData
{
	/// <summary>The row field; NodeField values are cast to it as they are.</summary>
	public enum RowField
	{
	}
}

/// <summary>A list of 32-bit values: a vector (begin, end, capacity end) and a spare word.</summary>
[StructLayout(LayoutKind.Sequential, Size = 16)]
public struct NativeList
{
}
