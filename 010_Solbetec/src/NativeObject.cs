/*
 * Holds a native handle pointer together with an ownership flag. The NoOwnershipTag constructor
 * marks the handle unowned and the plain one marks it owned, while Detach clears the flag before
 * returning the pointer. Dispose runs DisposeCore(true), which calls b in either branch, then
 * suppresses finalization.
 */
using System;

public partial class NativeObject : ICloneable, IDisposable
{
    protected unsafe NativeHandle* nativePointer;
    protected bool ownsHandle;

    public unsafe NativeObject(NativeHandle* handle, NativeObject.NoOwnershipTag tag)
    {
        this.nativePointer = handle;
        this.ownsHandle = false;
    }

    public unsafe NativeObject(NativeHandle* handle)
    {
        this.nativePointer = handle;
        this.ownsHandle = true;
    }

    public unsafe NativeHandle* Detach()
    {
        this.ownsHandle = false;
        return this.nativePointer;
    }

    public unsafe NativeHandle* Handle
    {
        get
        {
            return this.nativePointer;
        }
    }

    protected virtual void DisposeCore(bool disposing)
    {
        if (disposing)
        {
            this.b();
        }
        else
        {
            this.b();
        }
    }

    public void Dispose()
    {
        this.DisposeCore(true);
        GC.SuppressFinalize(this);
    }

    public class NoOwnershipTag
    {
    }
}
