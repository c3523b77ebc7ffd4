/*
 * Holds a native reference handle and an ownsReference flag. GetNativePointer hands out the raw
 * pointer, which NativeEnumerable passes to Module1.a when it builds its enumerator.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public partial class NativeReference : IDisposable
{
    // Fields
    unsafe
    private NativeReferenceHandle* reference;
    private bool ownsReference;

    // Methods
    unsafe
    public NativeReferenceHandle* GetNativePointer()
    {
        return this.reference;
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void ReleaseResources([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        // Both disposal paths run OnFinalize.
        if (disposing)
        {
            this.OnFinalize();
        }
        else
        {
            this.OnFinalize();
        }
    }

    public void Dispose()
    {
        this.ReleaseResources(true);
        GC.SuppressFinalize(this);
    }
}
