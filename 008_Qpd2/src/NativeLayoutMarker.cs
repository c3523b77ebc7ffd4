/// <summary>
/// A native-layout struct whose Assign helper leaves both pointers untouched.
/// </summary>
[System.Runtime.CompilerServices.NativeCppClass]
internal struct NativeLayoutMarker
{
    public static unsafe void Assign(NativeLayoutMarker* target, NativeLayoutMarker* source)
    {
    }
}
