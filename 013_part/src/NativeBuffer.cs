/*
 * Fixed 24-byte native struct that is set up and reset only through raw pointers.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 24)]
[UnsafeValueType]
public struct NativeBuffer
{
    /// <summary>
    /// Zeroes the ints at byte offsets 16 and 20 first, then makes two calls that take the target
    /// and the source.
    /// </summary>
    public static unsafe void Initialize(NativeBuffer* target, NativeBuffer* source)
    {
        *(int*)((byte*)target + 16) = 0;
        *(int*)((byte*)target + 20) = 0;
        Module1.a(target, false, 0u);
        Module1.a(target, source, 0u, uint.MaxValue);
    }

    public static unsafe void Reset(NativeBuffer* buffer)
    {
        Module1.a(buffer, true, 0u);
    }
}
