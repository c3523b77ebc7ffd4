/// <summary>
/// 24-byte native-layout struct that is handled only through pointers: Initialize zeroes the ints
/// at offsets 16 and 20 and then calls two Module1.a overloads, while Release calls a third.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 24)]
[System.Runtime.CompilerServices.UnsafeValueType]
[System.Runtime.CompilerServices.NativeCppClass]
public struct NativeRecord
{

    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe void Initialize(NativeRecord* target, NativeRecord* source)
    {
        *(int*) ((long) target + 16L) = 0;
        *(int*) ((long) target + 20L) = 0;
        // Both ints are zeroed before either call, so Module1.a sees defined values at those
        // offsets.
        Module1.a(target, false, 0U);
        Module1.a(target, source, 0U, uint.MaxValue);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe void Release(NativeRecord* record) => Module1.a(record, true, 0U);
}
