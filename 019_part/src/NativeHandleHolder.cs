/*
 * Adds a native render-state pointer to NativeDisposable. DisposeCore forwards the disposing flag
 * to the base unchanged on either branch.
 */
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public partial class NativeHandleHolder : NativeDisposable
{
    private unsafe NativeRenderState* renderState;

    [HandleProcessCorruptedStateExceptions]
    protected override void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (!disposing)
        {
            base.DisposeCore(false);
        }
        else
        {
            base.DisposeCore(true);
        }
    }
}
