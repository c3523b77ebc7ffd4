/*
 * Native struct whose CopyFrom takes target and source pointers and leaves the target unchanged.
 */
using System.Runtime.CompilerServices;

[NativeCppClass]
internal struct NativeHandle
{
    [SpecialName]
    public static unsafe void CopyFrom(NativeHandle* target, NativeHandle* source)
    {
    }
}
