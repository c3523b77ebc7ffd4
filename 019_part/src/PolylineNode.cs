/*
 * Geometry node holding a native geometry pointer, which GetNativeHandle returns; the method is
 * virtual, so derived types can return another pointer. The class implements IDisposable itself,
 * and its DisposeCore dispatches to ReleaseManaged or ReleaseUnmanaged according to the flag.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public class PolylineNode : GeometryNodeBase, IDisposable
{
    private unsafe NativeGeometry* geometry;

    private void ReleaseManaged()
    {
    }

    private void ReleaseUnmanaged()
    {
    }

    public virtual unsafe NativeGeometry* GetNativeHandle()
    {
        return this.geometry;
    }

    /// <summary>
    /// Returns false in every case; no field is checked.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public bool IsReady()
    {
        return false;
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
