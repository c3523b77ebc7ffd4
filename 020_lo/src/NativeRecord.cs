/*
 * A 16-byte native record: Copy forwards to Module1.CopyRecord and Release to
 * Module1.ReleaseRecord, passing the pointers through unchanged.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 0x10), NativeCppClass]
internal struct NativeRecord
{
    [SpecialName]
    public static unsafe void Copy(NativeRecord* target, NativeRecord* source)
    {
        Module1.CopyRecord(target, source);
    }

    [SpecialName]
    public static unsafe void Release(NativeRecord* record)
    {
        Module1.ReleaseRecord(record);
    }
}
