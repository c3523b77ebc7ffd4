/*
 * Pairs a name field and a set flag with a NativeHandleHolder created in the constructor. Reset
 * and both dispose paths clear the flag in the same way, and GetName returns the name field.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public class NamedResourceHolder : IDisposable
{
    private string _Data;
    private bool _Set;
    public NativeHandleHolder Handle;

    public NamedResourceHolder()
    {
        this._Set = false;
        // Each instance gets its own NativeHandleHolder, so Handle is non-null after construction
        // unless something reassigns the public field.
        this.Handle = new NativeHandleHolder();
    }

    public void Reset()
    {
        this._Set = false;
    }

    public string GetName()
    {
        return this._Data;
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose12([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            this._Set = false;
        }
        else
        {
            this._Set = false;
        }
    }

    public void Dispose()
    {
        this.Dispose12(true);
        GC.SuppressFinalize(this);
    }
}
