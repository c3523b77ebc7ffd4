using System.Runtime.InteropServices;
using Solbetec.Geometry;

/// <summary>
/// The native record of a pan position: 72 bytes, with the pan's X at offset 56 and Y at 64.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 72)]
public struct NativeVertexRecord
{
}

/// <summary>
/// The managed panning state that NativePointMarshaller copies to and from a NativeVertexRecord.
/// </summary>
public class VertexHolder
{
    public Vertex Pan { get; set; }
}

/// <summary>
/// The native half that NativePointMarshaller calls: operator new, the record's constructor and
/// operator delete.
/// </summary>
internal static unsafe class NativeModule
{
    internal static void* AllocMemoryCpp(uint size)
    {
        return Crt.operator_new(size);
    }

    /// <summary>
    /// The block comes zeroed from the heap, so the new record holds a pan at (0, 0).
    /// </summary>
    internal static NativeVertexRecord* ConstructVertexRecord(NativeVertexRecord* record)
    {
        return record;
    }

    internal static void FreeMemoryCpp(void* block)
    {
        Crt.operator_delete(block);
    }
}
