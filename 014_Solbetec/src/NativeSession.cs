/*
 * Wraps a native session handle that the constructor builds from the result of Module1.b(0x74u);
 * it stores null when nothing came back. Start and Stop pass the handle to Module1.b and
 * Module1.c, and both disposal paths run OnFinalize.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public partial class NativeSession : IDisposable
{
    // Fields
    unsafe
    private NativeSessionHandle* session;

    // Methods
    unsafe
    public NativeSession()
    {
        NativeSessionHandle* handle;
        NativeSessionHandle* memory = (NativeSessionHandle*) Module1.b(0x74u);
        bool flag = false;
        try
        {
            if (memory != null)
            {
                handle = Module1.a(memory);
                flag = true;
            }
            else
            {
                handle = null;
                flag = true;
            }
        }
        finally
        {
            // This runs only if Module1.a throws, and in that case the memory is passed to
            // Module1.b instead of being kept.
            if (!flag)
            {
                Module1.b((void*) memory);
            }
        }
        this.session = handle;
    }

    unsafe
    public void Start()
    {
        Module1.b(this.session);
    }

    unsafe
    public void Stop()
    {
        Module1.c(this.session);
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void ReleaseResources([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            this.OnFinalize();
        }
        else
        {
            this.OnFinalize();
        }
    }

    public void Dispose()
    {
        this.ReleaseResources(true);
        GC.SuppressFinalize(this);
    }
}
