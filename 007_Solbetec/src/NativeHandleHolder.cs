/*
 * Owns a pointer to a native grid handle. GetHandle gives it to callers, or throws
 * NullReferenceException when none is held; Dispose frees it once through Module1.
 */
using System;
using System.Diagnostics;

public unsafe partial class NativeHandleHolder : IDisposable
{
    private NativeGridHandle2* m_pHandle;
    private bool m_bReleased;

    private void Release()
    {
        // m_bReleased is set even when freeing throws, so the free is tried at most once; the
        // exception is traced and swallowed.
        if (!m_bReleased)
        {
            try
            {
                NativeGridHandle2* handle = m_pHandle;
                if (handle != null)
                {
                    Module1.AllocateAndFreeBlock(handle, 1u);
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("Solbetec::SharedFiles::Qtm");
                Trace.WriteLine(e.Message);
                Trace.WriteLine(e.InnerException);
            }
            m_bReleased = true;
        }
    }

    public NativeGridHandle2* GetHandle()
    {
        NativeGridHandle2* handle = m_pHandle;
        if (handle == null)
        {
            throw new NullReferenceException();
        }
        return handle;
    }

    protected virtual void Dispose(bool disposing)
    {
        Release();
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
