/*
 * Pairs a name field and a set flag with a PointerHolder created in the constructor. Reset and
 * both dispose paths clear the flag in the same way, and GetName returns the name field.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public class NamedPointerHolder : IDisposable
{
    private string _FileName;
    private bool _IsSet;
    public PointerHolder Handle;

    public NamedPointerHolder()
    {
        this._IsSet = false;
        // Each instance gets its own PointerHolder, so Handle is non-null after construction
        // unless something reassigns the public field.
        this.Handle = new PointerHolder();
    }

    public void Reset()
    {
        this._IsSet = false;
    }

    public string GetName()
    {
        return this._FileName;
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose15([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            this._IsSet = false;
        }
        else
        {
            this._IsSet = false;
        }
    }

    public void Dispose()
    {
        this.Dispose15(true);
        GC.SuppressFinalize(this);
    }
}
