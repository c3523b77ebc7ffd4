/*
 * Owns a pointer to a native byte buffer and passes it to Module1.b on disposal; both branches of
 * Dispose3 make that same call, and the field keeps its value afterwards, so disposing again
 * passes the same pointer.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

internal class NativeBufferHandle : FeatureFlags, IDisposable
{
    private unsafe sbyte* _buffer;

    private unsafe void ReleaseManaged()
    {
        Module1.b((void*)this._buffer);
    }

    private unsafe void ReleaseNative()
    {
        Module1.b((void*)this._buffer);
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual unsafe void Dispose3([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            Module1.b((void*)this._buffer);
        }
        else
        {
            this.ReleaseNative();
        }
    }

    public void Dispose()
    {
        this.Dispose3(true);
        GC.SuppressFinalize(this);
    }
}
