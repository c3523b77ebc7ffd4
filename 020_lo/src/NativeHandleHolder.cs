/*
 * Owns a pointer to a NativeStation. Both dispose paths call DeleteStation, and GetHandle returns
 * the pointer only when it is set.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public partial class NativeHandleHolder : IDisposable
{
    private unsafe NativeStation* pStation;

    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose10([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            this.DeleteStation();
        }
        else
        {
            this.DeleteStation();
        }
    }

    public void Dispose()
    {
        this.Dispose10(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Throws NullReferenceException for a null pointer, so a caller never receives null and must
    /// catch that exception to detect the unset case.
    /// </summary>
    public unsafe NativeStation* GetHandle()
    {
        NativeStation* station = this.pStation;
        if (station == null)
        {
            throw new NullReferenceException();
        }
        return station;
    }
}
