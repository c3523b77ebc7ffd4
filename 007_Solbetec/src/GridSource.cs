/*
 * Wraps a native grid handle held in a NativeHandleHolder. IsOpen, IsEmpty and SetReadOnly pass
 * that handle to the matching Module1 calls, and Dispose releases it.
 */
using System;

public partial class GridSource : IDisposable
{
    private string m_strFilePath;
    public NativeHandleHolder Handle = new NativeHandleHolder();

    public GridSource()
    {
    }

    public void ReleaseHandle()
    {
        IDisposable handle = Handle;
        if (handle != null)
        {
            handle.Dispose();
        }
    }

    public string GetFilePath()
    {
        return m_strFilePath;
    }

    public unsafe bool IsOpen()
    {
        // GetHandle throws NullReferenceException when no native handle is held, so these calls
        // fail rather than pass a null pointer.
        return Module1.IsOpen(Handle.GetHandle());
    }

    public unsafe bool IsEmpty()
    {
        // Any status other than NativeStatus.None counts as empty.
        return Module1.GetEmptyState(Handle.GetHandle()) != NativeStatus.None;
    }

    public unsafe void SetReadOnly(bool readOnly)
    {
        Module1.SetReadOnly(Handle.GetHandle(), readOnly);
    }

    protected virtual void Dispose(bool disposing)
    {
        ReleaseHandle();
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
