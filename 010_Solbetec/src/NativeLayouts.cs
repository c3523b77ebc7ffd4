/*
 * Declares native structure layouts with fixed byte sizes, plus static copy or release helpers
 * that act on pointers to them, some of them through Module1 calls.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct NativeSlot2
{
    public static unsafe void Release(NativeSlot2* target)
    {
    }
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct NativeEntry
{
    public static unsafe void Release(NativeEntry* target)
    {
    }
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct NativeCell
{
    public static unsafe void Release(NativeCell* target)
    {
    }
}

[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
[UnsafeValueType]
public struct NativeBuffer
{
    /// <summary>
    /// The two ints at offsets 16 and 20, the last 8 of the 24 bytes, are zeroed before the two
    /// Module1 calls; the second call gets the source with 0 and uint.MaxValue.
    /// </summary>
    public static unsafe void CopyFrom(NativeBuffer* target, NativeBuffer* source)
    {
        *(int*)((byte*)target + 16) = 0;
        *(int*)((byte*)target + 20) = 0;
        Module1.a(target, false, 0u);
        Module1.a(target, source, 0u, uint.MaxValue);
    }

    /// <summary>
    /// Release passes true where CopyFrom passes false to the same three-argument call.
    /// </summary>
    public static unsafe void Release(NativeBuffer* target)
    {
        Module1.a(target, true, 0u);
    }
}

[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
[UnsafeValueType]
internal struct NativeBufferInternal
{
    /// <summary>
    /// Same steps as NativeBuffer.CopyFrom, applied to the internal layout.
    /// </summary>
    public static unsafe void CopyFrom(NativeBufferInternal* target, NativeBufferInternal* source)
    {
        *(int*)((byte*)target + 16) = 0;
        *(int*)((byte*)target + 20) = 0;
        Module1.a(target, false, 0u);
        Module1.a(target, source, 0u, uint.MaxValue);
    }

    public static unsafe void Release(NativeBufferInternal* target)
    {
        Module1.a(target, true, 0u);
    }
}

/// <summary>
/// No Size is set here, unlike the other layouts.
/// </summary>
[NativeCppClass]
internal struct NativeMarker
{
    public static unsafe void CopyFrom(NativeMarker* target, NativeMarker* source)
    {
    }
}

[StructLayout(LayoutKind.Sequential, Size = 20)]
[NativeCppClass]
[UnsafeValueType]
internal struct NativeHeader
{
    public static unsafe void Release(NativeHeader* target)
    {
    }
}

[StructLayout(LayoutKind.Sequential, Size = 12)]
[NativeCppClass]
internal struct NativeSpanRef
{
    /// <summary>
    /// Both pointers are reinterpreted as NativeBuffer2 before the call.
    /// </summary>
    public static unsafe void CopyFrom(NativeSpanRef* target, NativeSpanRef* source)
    {
        Module1.a((NativeBuffer2*)target, (NativeBuffer2*)source);
    }
}
