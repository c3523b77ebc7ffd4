/// <summary>
/// Empty native-layout struct whose Assign copies nothing and leaves the target unchanged.
/// </summary>
[System.Runtime.CompilerServices.NativeCppClass]
internal struct NativeEmptyRecord
{

    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe void Assign(NativeEmptyRecord* target, NativeEmptyRecord* source) { }
}
