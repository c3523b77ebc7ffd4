/*
 * Base for wrappers that keep a native context pointer; because the constructor is protected, only
 * derived types can supply it. Dispose calls DisposeCore(true), which routes to ReleaseManaged,
 * and the overrides in derived types chain back here with the same flag.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public class NativeDisposable : IDisposable
{
    private unsafe NativeContext* context;

    protected unsafe NativeDisposable(NativeContext* context)
    {
        this.context = context;
    }

    private void ReleaseManaged()
    {
    }

    private void ReleaseUnmanaged()
    {
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (!disposing)
        {
            this.ReleaseUnmanaged();
        }
        else
        {
            this.ReleaseManaged();
        }
    }

    public void Dispose()
    {
        this.DisposeCore(true);
        GC.SuppressFinalize(this);
    }
}
