// The native half of Solbetec.Formats, which the first commit does not hold: the field block,
// the format block with its field vector and description, and the std::string calls.
using System;
using System.Runtime.InteropServices;

/// <summary>
/// A column of a format: Id +8, CategoryIndex +12, CategoryValueType +16, Format +20, Start +48,
/// End +52, Length +56, ScaleFactor +64.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 72)]
public struct NativeFieldData
{
}

/// <summary>
/// A format: its fields held by value in a vector (first +0, last +4, end of storage +8), the next
/// free category id +12, ReadOnly +32, Description +36, separator +60, terminator +64, header +68,
/// start row +72 and end row +76.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 80)]
public struct NativeFormatData
{
}

internal static unsafe class NativeMethods
{
    private const int FieldSize = 72;

    internal static void* Allocate(uint size)
    {
        return Crt.operator_new(size);
    }

    internal static void Deallocate(void* block)
    {
        Crt.operator_delete(block);
    }

    /// <summary>The block comes zeroed; a new field scales its values by 1.</summary>
    internal static NativeFieldData* ConstructField(NativeFieldData* field)
    {
        *(double*)((byte*)field + 64) = 1.0;
        return field;
    }

    internal static void DeleteField(NativeFieldData* field)
    {
        Deallocate(field);
    }

    /// <summary>The block comes zeroed: no fields, no separator, empty description; lines end with a line feed.</summary>
    internal static NativeFormatData* ConstructFormat(NativeFormatData* format)
    {
        TidyString((NativeString*)((byte*)format + 36), false, 0u);
        *(int*)((byte*)format + 64) = 10;
        return format;
    }

    internal static void DeleteFormat(NativeFormatData* format)
    {
        StdVector.Free(format);
        NativeString.Release((NativeString*)((byte*)format + 36));
        Deallocate(format);
    }

    internal static void TidyString(NativeString* target, bool built, uint newSize)
    {
        StdString.Tidy(target, built, newSize);
    }

    internal static void AssignString(NativeString* target, NativeString* source, uint position, uint count)
    {
        StdString.Assign(target, source, position, count);
    }

    private static int FieldCount(NativeFormatData* format)
    {
        return StdVector.Count(format, FieldSize);
    }

    internal static void AddField(NativeFormatData* format, NativeFieldData* field)
    {
        InsertField(format, field, FieldCount(format));
    }

    /// <summary>Inserts a copy of the field before the given position and returns the position.</summary>
    internal static int InsertField(NativeFormatData* format, NativeFieldData* field, int position)
    {
        if (position < 0 || position > FieldCount(format))
            throw new ArgumentOutOfRangeException("position");
        StdVector.Insert(format, position, field, FieldSize);
        return position;
    }

    /// <summary>Removes the first field with this Id, if there is one.</summary>
    internal static void RemoveField(NativeFormatData* format, int id)
    {
        int position = GetFieldPosition(format, id);
        if (position >= 0)
            StdVector.Erase(format, position, FieldSize);
    }

    /// <summary>The position of the first field with this Id, or -1.</summary>
    internal static int GetFieldPosition(NativeFormatData* format, int id)
    {
        int count = FieldCount(format);
        for (int i = 0; i < count; i++)
        {
            if (*(int*)((byte*)StdVector.At(format, i, FieldSize) + 8) == id)
                return i;
        }
        return -1;
    }

    internal static int HasField(NativeFormatData* format, int id)
    {
        return GetFieldPosition(format, id) >= 0 ? 1 : 0;
    }
}
