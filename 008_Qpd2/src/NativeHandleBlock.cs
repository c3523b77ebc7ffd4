/// <summary>
/// A 24-byte native-layout struct with static helpers. Initialize zeroes the ints at bytes 16 and
/// 20 of the target, runs the Module1 constructor call and then assigns from source. Clear reruns
/// the constructor call with true.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size=24)]
[System.Runtime.CompilerServices.UnsafeValueType]
[System.Runtime.CompilerServices.NativeCppClass]
public struct NativeHandleBlock
{
    public static unsafe void Initialize(NativeHandleBlock* target, NativeHandleBlock* source)
    {
        *(int*)((nint)target + 16) = 0;
        *(int*)((nint)target + 20) = 0;
        Module1.faw___Ctor(target, false, 0u);
        Module1.faw__assign(target, source, 0u, uint.MaxValue);
    }
    public static unsafe void Clear(NativeHandleBlock* target)
    {
        Module1.faw___Ctor(target, true, 0u);
    }
}
