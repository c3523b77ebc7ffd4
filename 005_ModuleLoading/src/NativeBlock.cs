using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>Native object life management helper which aids in cleaning up native memory</summary>
[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
[UnsafeValueType]
internal unsafe struct NativeBlock
{
    /// <summary>Native copy function</summary>
    /// <param name="target">The block to fill.</param>
    /// <param name="source">The block to copy from.</param>
    [SpecialName]
    public static void Assign(NativeBlock* target, NativeBlock* source)
    {
        *(int*)((byte*)target + 16) = 0;
        *(int*)((byte*)target + 20) = 0;
        // The ints at offsets 16 and 20 are zeroed before Tidy runs. AssignRange then copies from
        // source starting at position 0, with a count of uint.MaxValue.
        NativeModule.Tidy(target, false, 0u);
        NativeModule.AssignRange(target, source, 0u, uint.MaxValue);
    }

    /// <summary>Native release function</summary>
    /// <param name="target">The block to release.</param>
    [SpecialName]
    public static void Reset(NativeBlock* target)
    {
        NativeModule.Tidy(target, true, 0u);
    }
}
