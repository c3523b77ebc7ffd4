/*
 * A 24-byte native block whose Initialize and Destroy pass its pointers on to Module1 routines.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 24), NativeCppClass, UnsafeValueType]
internal struct NativeBlock
{
    /// <summary>
    /// Clears the ints at byte offsets 16 and 20, then calls Module1.Tidy with false and 0u, then
    /// Module1.Assign from source with 0u and uint.MaxValue; Tidy therefore runs on the cleared
    /// fields.
    /// </summary>
    [SpecialName]
    public static unsafe void Initialize(NativeBlock* target, NativeBlock* source)
    {
        *(int*)((byte*)target + 16) = 0;
        *(int*)((byte*)target + 20) = 0;
        Module1.Tidy(target, false, 0u);
        Module1.Assign(target, source, 0u, uint.MaxValue);
    }

    [SpecialName]
    public static unsafe void Destroy(NativeBlock* block)
    {
        Module1.Tidy(block, true, 0u);
    }
}
