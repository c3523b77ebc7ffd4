/*
 * Static helpers for a 24-byte native value: Initialize clears the two ints at byte offsets 16 and
 * 20 before two Module1.a calls, the second copying from source with uint.MaxValue; Release makes
 * one.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 24), UnsafeValueType, NativeCppClass]
internal struct NativeSampleBuffer
{
    [SpecialName]
    public unsafe static void Initialize(NativeSampleBuffer* target, NativeSampleBuffer* source)
    {
        ((int*)(((byte*)target) + 0x10))[0] = 0;
        ((int*)(((byte*)target) + 20))[0] = 0;
        Module1.a(target, false, 0u);
        Module1.a(target, source, 0u, uint.MaxValue);
    }

    [SpecialName]
    public unsafe static void Release(NativeSampleBuffer* target)
    {
        Module1.a(target, true, 0u);
    }
}
