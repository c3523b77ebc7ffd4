/*
 * Copies a managed string into unmanaged UTF-16 memory, gives its address to the caller and frees
 * the memory on disposal.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

internal class UnicodeStringHolder : ModuleBase, IDisposable
{
    private IntPtr _String;

    /// <summary>
    /// Marshal.StringToHGlobalUni allocates a null-terminated copy, and its address is written
    /// through ptr, so the caller's char pointer is valid only until this object frees it. A null
    /// str gives IntPtr.Zero and a null char pointer.
    /// </summary>
    public unsafe UnicodeStringHolder(char** ptr, string str)
    {
        IntPtr pt = Marshal.StringToHGlobalUni(str);
        this._String = pt;
        *ptr = (char*)this._String.ToPointer();
    }

    /// <summary>
    /// Zeroing the field after the free turns a second call into a no-op, so both dispose paths and
    /// repeated Dispose calls free the memory at most once.
    /// </summary>
    private void FreeString()
    {
        if (this._String != IntPtr.Zero)
        {
            Marshal.FreeHGlobal(this._String);
            this._String = IntPtr.Zero;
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
