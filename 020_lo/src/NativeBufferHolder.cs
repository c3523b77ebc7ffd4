/*
 * Owns a native char buffer, _Chars, which Module1.Delete releases on either dispose path; the
 * class derives from ModuleBase.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

internal unsafe class NativeBufferHolder : ModuleBase, IDisposable
{
    private unsafe sbyte* _Chars;

    /// <summary>
    /// Calls the same Module1.Delete as the disposing branch of Dispose3, so both paths release the
    /// buffer in the same way.
    /// </summary>
    private unsafe void ReleaseChars()
    {
        Module1.Delete(this._Chars);
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose3([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            Module1.Delete(this._Chars);
        }
        else
        {
            this.ReleaseChars();
        }
    }

    public void Dispose()
    {
        this.Dispose3(true);
        GC.SuppressFinalize(this);
    }
}
