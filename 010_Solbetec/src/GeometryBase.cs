/*
 * Base wrapper for a native entity pointer that tracks whether the wrapper owns that pointer.
 */
using System;
using System.Runtime.ExceptionServices;

public partial class GeometryBase : ICloneable, IDisposable
{
    public class NativeMarker
    {
    }

    protected unsafe NativeEntityData* nativeHandle;

    protected bool ownsHandle;

    /// <summary>
    /// The marker overload wraps without ownership; the other overload sets ownsHandle, which
    /// DetachNative can clear later.
    /// </summary>
    public unsafe GeometryBase(NativeEntityData* data, GeometryBase.NativeMarker marker)
    {
        nativeHandle = data;
        ownsHandle = false;
    }

    public unsafe GeometryBase(NativeEntityData* data)
    {
        nativeHandle = data;
        ownsHandle = true;
    }

    public unsafe NativeEntityData* native
    {
        get
        {
            return nativeHandle;
        }
    }

    public virtual void Accept(ElementVisitor visitor)
    {
    }

    /// <summary>
    /// Clears ownership and hands back the pointer, so the caller takes it over.
    /// </summary>
    public unsafe NativeEntityData* DetachNative()
    {
        ownsHandle = false;
        return nativeHandle;
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void DisposeCore(bool disposing)
    {
        a();
    }

    public void Dispose()
    {
        // The finalizer is suppressed once DisposeCore has run.
        DisposeCore(true);
        GC.SuppressFinalize(this);
    }
}
