/*
 * Helpers over a 24-byte native struct. InitializeRange zeroes the ints at offsets 16 and 20,
 * calls Module1.a with false, then calls it with the source and the bounds 0 and uint.MaxValue.
 * ResetRange calls Module1.a with true.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 24)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeSegment
{
    public static unsafe void InitializeRange(NativeSegment* segment, NativeSegment* source)
    {
        *(int*)((byte*)segment + 16) = 0;
        *(int*)((byte*)segment + 20) = 0;
        Module1.a(segment, false, 0u);
        Module1.a(segment, source, 0u, uint.MaxValue);
    }

    public static unsafe void ResetRange(NativeSegment* segment)
    {
        Module1.a(segment, true, 0u);
    }
}
