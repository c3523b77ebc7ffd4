using System.Runtime.InteropServices;

// The native payload structs of the socket commands, sized by the offsets their wrappers read.

/// <summary>The common handle type the payload wrappers keep their blocks as.</summary>
public struct ggl
{
}

/// <summary>Group payload: a bool flag at offset 4.</summary>
[StructLayout(LayoutKind.Sequential, Size = 40)]
internal struct ggm
{
}

/// <summary>Count payload: an int at offset 4.</summary>
[StructLayout(LayoutKind.Sequential, Size = 32)]
internal struct ggq
{
}

/// <summary>Record payload: kind (int) at 4, value (double) at 32, number (int) at 48.</summary>
[StructLayout(LayoutKind.Sequential, Size = 56)]
internal struct ggv
{
}

/// <summary>Cursor payload: number (int) at offset 64.</summary>
[StructLayout(LayoutKind.Sequential, Size = 92)]
internal struct gg2
{
}

/// <summary>Surface payload; no field is read.</summary>
[StructLayout(LayoutKind.Sequential, Size = 28)]
internal struct ghe
{
}

/// <summary>Layer payload: mode (int) at offset 4.</summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct ghg
{
}

/// <summary>Flag payload: a bool at offset 4.</summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct ghi
{
}

/// <summary>Kind payload: an int at offset 4.</summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct ghk
{
}

/// <summary>Vertex-set payload; no field is read.</summary>
[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct ghm
{
}

/// <summary>Label payload: a std::string at offset 4.</summary>
[StructLayout(LayoutKind.Sequential, Size = 28)]
internal struct gho
{
}

/// <summary>
/// The native half the wrappers call: the heap (b(uint) and c(void*) are operator new and delete,
/// a(uint) and b(void*) allocate and free byte buffers), std::string, the vector copy and the
/// payload constructors. Every block comes zeroed from the heap, so a constructed payload holds
/// zeros.
/// </summary>
internal static unsafe class Module1
{
    internal static void* a(uint size)
    {
        return Crt.malloc(size);
    }

    internal static void* b(uint size)
    {
        return Crt.operator_new(size);
    }

    internal static void b(void* buffer)
    {
        Crt.free(buffer);
    }

    internal static void c(void* block)
    {
        Crt.operator_delete(block);
    }

    internal static void a(NativeStringValue* target, bool built, uint newSize)
    {
        StdString.Tidy(target, built, newSize);
    }

    internal static void a(NativeStringValue* target, NativeStringValue* source, uint position, uint count)
    {
        StdString.Assign(target, source, position, count);
    }

    internal static void b(NativeVector3* target, NativeVector3* source)
    {
        Crt.memcpy(target, source, (uint)sizeof(NativeVector3));
    }

    internal static void b(NativeVector3* target)
    {
    }

    internal static ggm* a(ggm* payload) { return payload; }

    internal static ggq* b(ggq* payload) { return payload; }

    internal static ggv* a(ggv* payload) { return payload; }

    internal static gg2* a(gg2* payload) { return payload; }

    internal static ghe* a(ghe* payload) { return payload; }

    internal static ghg* a(ghg* payload) { return payload; }

    internal static ghi* a(ghi* payload) { return payload; }

    internal static ghk* a(ghk* payload) { return payload; }

    internal static ghm* a(ghm* payload) { return payload; }

    /// <summary>Constructs the label's std::string at offset 4 empty.</summary>
    internal static gho* a(gho* payload)
    {
        StdString.Tidy((byte*)payload + 4, false, 0u);
        return payload;
    }
}

public partial class NativeCounter
{
    /// <summary>Deletes the count payload.</summary>
    private unsafe void a()
    {
        Module1.c((void*)nativePtr);
        nativePtr = null;
    }
}

public partial class ByteMarshal
{
    /// <summary>The text of a native std::string.</summary>
    internal static unsafe string a(NativeStringValue* value)
    {
        return StdString.Get(value);
    }
}
