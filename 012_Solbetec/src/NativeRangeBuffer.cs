/*
 * Static helpers for a 24-byte native value: Initialize zeroes the ints at offsets 16 and 20, then
 * calls Module1.a on the target alone and then with the source and uint.MaxValue; Release makes
 * one call.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 24), UnsafeValueType, NativeCppClass]
internal struct NativeRangeBuffer
{
    [SpecialName]
    public unsafe static void Initialize(NativeRangeBuffer* target, NativeRangeBuffer* source)
    {
        ((int*)(((byte*)target) + 0x10))[0] = 0;
        ((int*)(((byte*)target) + 20))[0] = 0;
        Module1.a(target, false, 0u);
        Module1.a(target, source, 0u, uint.MaxValue);
    }

    [SpecialName]
    public unsafe static void Release(NativeRangeBuffer* target)
    {
        Module1.a(target, true, 0u);
    }
}
