/*
 * Wraps a single processing step: Process passes the value from Module1.GetCurrent() to
 * Module1.Run, and Dispose calls Dispose9 with true.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public class BufferProcessor : IDisposable
{
    /// <summary>
    /// GetCurrent is evaluated first, and its result goes straight into Run.
    /// </summary>
    public unsafe void Process()
    {
        Module1.Run(Module1.GetCurrent());
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose9([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
    }

    public void Dispose()
    {
        this.Dispose9(true);
        GC.SuppressFinalize(this);
    }
}
