/*
 * Opaque 8-byte native struct; Touch takes its pointer and does nothing.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal unsafe struct NativeHandle
{
    public static unsafe void Touch(NativeHandle* handle)
    {
    }
}
