/*
 * Internal holder for a native memory-core pointer.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

internal partial class NativeMemoryHolder : IDisposable
{
    private unsafe NativeMemoryCore* memory;

    [HandleProcessCorruptedStateExceptions]
    protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        // ReleaseNative runs on both branches, so disposing true and false give the same cleanup.
        if (!disposing)
        {
            this.ReleaseNative();
        }
        else
        {
            this.ReleaseNative();
        }
    }

    public void Dispose()
    {
        this.DisposeCore(true);
        GC.SuppressFinalize(this);
    }
}
