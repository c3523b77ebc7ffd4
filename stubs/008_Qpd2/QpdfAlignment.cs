// Stand-in for the QPDF alignment library linked into the native half of Solbetec.Qpd2 (the
// DYNAMIC_QPDF_ALIGNMENT functions): the alignment object that DeviceHandle loads, and the reader
// of per-sample uncertainty records. The QPD format is not known here, so the reader takes a text
// file: one record a line, 13 numbers separated by blanks (position x y z, reference position
// x y z, TPU horizontal, TPU vertical, dynamic, intensity, line number, two satellite numbers);
// empty lines and lines starting with '#' are skipped.
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;

/// <summary>The alignment object: load parameter at +0, handle at +4, loaded flag at +8.</summary>
[StructLayout(LayoutKind.Sequential, Size = 52)]
public struct fdt
{
}

/// <summary>The record reader: the handle of its open text file.</summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct fdu
{
}

/// <summary>One record at the offsets SampleRecordReader reads.</summary>
[StructLayout(LayoutKind.Sequential, Size = 112)]
internal struct fdv
{
}

internal static unsafe partial class Module1
{
	private static readonly int[] DoubleOffsets = { 0, 8, 16, 24, 32, 40 };
	private static readonly int[] IntOffsets = { 56, 60, 64, 72, 76 };
	private static uint _lastHandle;

	internal static fdt* DYNAMIC_QPDF_ALIGNMENT__LOADInternal(fdt* alignment, int parameter)
	{
		*(int*)alignment = parameter;
		*(uint*)((byte*)alignment + 4) = ++_lastHandle;
		*(int*)((byte*)alignment + 8) = 1;
		return alignment;
	}

	/// <summary>True when the alignment was loaded.</summary>
	internal static bool DYNAMIC_QPDF_ALIGNMENT_Unload(fdt* alignment)
	{
		return *(int*)((byte*)alignment + 8) != 0;
	}

	internal static void DYNAMIC_QPDF_ALIGNMENT__UNLOADInternal(fdt* alignment)
	{
		*(uint*)((byte*)alignment + 4) = 0;
		*(int*)((byte*)alignment + 8) = 0;
	}

	internal static uint DYNAMIC_QPDF_ALIGNMENT_WorldAlignmentHandle_get(fdt* alignment)
	{
		return *(uint*)((byte*)alignment + 4);
	}

	internal static fdu* DYNAMIC_QPDF_ALIGNMENT_UNCERTAINTY_Open(string fileName)
	{
		fdu* reader = (fdu*)Crt.malloc((uint)sizeof(fdu));
		*(IntPtr*)reader = GCHandle.ToIntPtr(GCHandle.Alloc(new StreamReader(fileName)));
		return reader;
	}

	internal static void DYNAMIC_QPDF_ALIGNMENT_UNCERTAINTY_Delete(fdu* reader)
	{
		GCHandle handle = GCHandle.FromIntPtr(*(IntPtr*)reader);
		((StreamReader)handle.Target).Dispose();
		handle.Free();
		Crt.free(reader);
	}

	/// <summary>Reads the next record into record; false at the end of the file.</summary>
	internal static bool DYNAMIC_QPDF_ALIGNMENT_UNCERTAINTY_NextRecord(fdu* reader, fdv* record)
	{
		StreamReader text = (StreamReader)GCHandle.FromIntPtr(*(IntPtr*)reader).Target;
		string line;
		do
		{
			line = text.ReadLine();
			if (line == null)
				return false;
			line = line.Trim();
		} while (line.Length == 0 || line.StartsWith("#"));
		string[] values = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (values.Length != 13)
			throw new FormatException("a record has 13 values: " + line);
		byte* r = (byte*)record;
		for (int i = 0; i < 6; i++)
			*(double*)(r + DoubleOffsets[i]) = double.Parse(values[i], CultureInfo.InvariantCulture);
		for (int i = 0; i < 5; i++)
			*(int*)(r + IntOffsets[i]) = (int)long.Parse(values[6 + i], CultureInfo.InvariantCulture);
		*(double*)(r + 96) = double.Parse(values[11], CultureInfo.InvariantCulture);
		*(double*)(r + 104) = double.Parse(values[12], CultureInfo.InvariantCulture);
		return true;
	}
}
