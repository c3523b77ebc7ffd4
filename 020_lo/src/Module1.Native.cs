using System.IO;

/// <summary>The native tide station that a NativeHandleHolder owns.</summary>
public struct NativeStation
{
}

/// <summary>The native cursor that a PointerHolder owns.</summary>
public struct NativeCursor
{
}

/// <summary>The native session of a ResourceTracker.</summary>
internal struct NativeSession
{
}

/// <summary>
/// The native half the wrappers call: std::string, the character buffer's delete, the 16-byte
/// record's copy and release, and the C runtime's current output stream and its flush.
/// </summary>
internal static unsafe class Module1
{
    internal static void Tidy(NativeBlock* block, bool built, uint newSize)
    {
        StdString.Tidy(block, built, newSize);
    }

    internal static void Assign(NativeBlock* target, NativeBlock* source, uint position, uint count)
    {
        StdString.Assign(target, source, position, count);
    }

    internal static void Delete(sbyte* chars)
    {
        Crt.operator_delete(chars);
    }

    internal static void CopyRecord(NativeRecord* target, NativeRecord* source)
    {
        Crt.memcpy(target, source, (uint)sizeof(NativeRecord));
    }

    /// <summary>The record owns no other block, so nothing is left to free.</summary>
    internal static void ReleaseRecord(NativeRecord* record)
    {
    }

    internal static TextWriter GetCurrent()
    {
        return System.Console.Out;
    }

    /// <summary>Writes out what the stream holds in its buffer.</summary>
    internal static void Run(TextWriter stream)
    {
        stream.Flush();
    }
}

public partial class NativeHandleHolder
{
    public unsafe NativeHandleHolder()
    {
        this.pStation = (NativeStation*)Crt.operator_new((uint)sizeof(NativeStation));
    }

    private unsafe void DeleteStation()
    {
        Crt.operator_delete(this.pStation);
        this.pStation = null;
    }
}

public partial class PointerHolder
{
    public unsafe PointerHolder()
    {
        this.pCursor = (NativeCursor*)Crt.operator_new((uint)sizeof(NativeCursor));
    }

    private unsafe void DeleteCursor()
    {
        Crt.operator_delete(this.pCursor);
        this.pCursor = null;
    }
}

public partial class ResourceTracker
{
    private unsafe void ReleaseSession()
    {
        Crt.operator_delete(this._Session);
        this._Session = null;
    }
}
