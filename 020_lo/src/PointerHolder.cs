/*
 * Owns a pointer to a NativeCursor. Both dispose paths call DeleteCursor, and GetPointer returns
 * the pointer only when it is set.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public partial class PointerHolder : IDisposable
{
    private unsafe NativeCursor* pCursor;

    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose13([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            this.DeleteCursor();
        }
        else
        {
            this.DeleteCursor();
        }
    }

    public void Dispose()
    {
        this.Dispose13(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Throws NullReferenceException for a null pointer, so a caller never receives null and must
    /// catch that exception to detect the unset case.
    /// </summary>
    public unsafe NativeCursor* GetPointer()
    {
        NativeCursor* cursor = this.pCursor;
        if (cursor == null)
        {
            throw new NullReferenceException();
        }
        return cursor;
    }
}
