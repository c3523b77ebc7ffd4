/*
 * Copies a managed string into unmanaged memory as UTF-16 text, writes that address through the
 * caller's pointer, and frees the memory on Dispose through either branch.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

internal class NativeStringHolder : FeatureFlags, IDisposable
{
    private IntPtr _handle;

    /// <summary>
    /// The caller's pointer stays valid only until Dispose; after FreeString it points at released
    /// memory. A null string gives a zero handle, so the target receives null.
    /// </summary>
    public unsafe NativeStringHolder(char** target, string value)
    {
        IntPtr intPtr = Marshal.StringToHGlobalUni(value);
        this._handle = intPtr;
        *target = (char*)this._handle.ToPointer();
    }

    private void ReleaseManaged()
    {
        this.FreeString();
    }

    private void FreeString()
    {
        // Zeroing the handle after freeing turns any later Dispose into a no-op.
        if (this._handle != IntPtr.Zero)
        {
            Marshal.FreeHGlobal(this._handle);
            this._handle = IntPtr.Zero;
        }
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose4([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            this.FreeString();
        }
        else
        {
            this.FreeString();
        }
    }

    public void Dispose()
    {
        this.Dispose4(true);
        GC.SuppressFinalize(this);
    }
}
