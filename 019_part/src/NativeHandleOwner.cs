/*
 * Keeps the native node-state pointer given to the constructor and returns it from GetHandle.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public class NativeHandleOwner : IDisposable
{
    private unsafe NativeNodeState* state;

    public unsafe NativeHandleOwner(NativeNodeState* state)
    {
        this.state = state;
    }

    public unsafe NativeNodeState* GetHandle()
    {
        return this.state;
    }

    /// <summary>
    /// The body is empty, so Dispose only suppresses finalization and leaves the pointer as it is.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected virtual void DisposeCore([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
    }

    public void Dispose()
    {
        this.DisposeCore(true);
        GC.SuppressFinalize(this);
    }
}
