/*
 * A 24-byte native record with a nested 32-byte entry type; the entry's Initialize forwards target
 * and source to Module1.a, and Release reinterprets the entry as a NativeRangeBuffer before
 * calling Module1.a.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[UnsafeValueType, NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 24)]
internal struct NativeVolumeRecord
{
    [NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 32), CLSCompliant(false), UnsafeValueType]
    public struct NativeRecordEntry
    {
        [SpecialName]
        public unsafe static void Initialize(NativeRecordEntry* target, NativeRecordEntry* source)
        {
            Module1.a(target, source);
        }

        [SpecialName]
        public unsafe static void Release(NativeRecordEntry* target)
        {
            Module1.a((NativeRangeBuffer*)target, true, 0u);
        }
    }
}
