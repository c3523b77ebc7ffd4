/*
 * Wraps a native buffer handle, which is either built here or supplied by the caller. The
 * parameterless constructor calls Module1.b with 0xb8 and then builds the handle from the result
 * through Module1.b(memory). When the first call returns null, the handle stays null. Length reads
 * and writes an int 8 bytes into the handle.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public partial class NativeBuffer : IDisposable
{
    // Fields
    unsafe
    private NativeBufferHandle* buffer;

    // Methods
    unsafe
    public NativeBuffer()
    {
        NativeBufferHandle* handle;
        NativeBufferHandle* memory = (NativeBufferHandle*) Module1.b(0xb8u);
        bool flag = false;
        try
        {
            if (memory != null)
            {
                handle = Module1.b(memory);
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
            // flag is set on both normal branches, so this runs only when Module1.b(memory)
            // throws; the block is then passed to Module1.a along with ReleaseBlock.
            if (!flag)
            {
                Module1.a(&Module1.ReleaseBlock, (void*) memory);
            }
        }
        this.buffer = handle;
    }

    unsafe
    public NativeBuffer(NativeBufferHandle* handle)
    {
        this.buffer = handle;
    }

    private void OnDispose()
    {
        this.OnFinalize();
    }

    [HandleProcessCorruptedStateExceptions()]
    protected virtual void ReleaseResources([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            this.OnDispose();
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

    // Properties
    unsafe
    public int Length
    {
        get
        {
            return *((int*) (((byte*) this.buffer) + 8));
        }
        set
        {
            *((int*) (((byte*) this.buffer) + 8)) = value;
        }
    }

    unsafe
    public NativeBufferHandle* Handle
    {
        get
        {
            return this.buffer;
        }
    }
}
