/*
 * Holds a native state-block pointer on top of NativeDisposable. Its DisposeCore passes the
 * disposing flag unchanged to the base on both branches.
 */
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public partial class NativeCaptionHolder : NativeDisposable
{
    private unsafe NativeStateBlock* state;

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
