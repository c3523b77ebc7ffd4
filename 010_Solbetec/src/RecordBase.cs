/*
 * Base wrapper for a native record pointer that also records which wrapper owns the native data,
 * and reads the record id as a 32-bit field at offset 84.
 */
using System;
using System.Runtime.ExceptionServices;

public partial class RecordBase : ICloneable, IDisposable
{
    protected unsafe BindingSet* nativeHandle;

    protected RecordBase owner;

    public unsafe RecordBase(BindingSet* data, RecordBase dependency)
    {
        nativeHandle = data;
        // A dependency makes another record the owner, so IsOwner is false unless the dependency
        // is this object.
        owner = dependency;
    }

    public unsafe RecordBase(BindingSet* data)
    {
        nativeHandle = data;
        // Without a dependency the record owns itself, so IsOwner is true.
        owner = this;
    }

    public virtual void Accept(GeometryVisitor visitor)
    {
    }

    public unsafe uint GetNativeIndex()
    {
        return Module1.a(nativeHandle);
    }

    public unsafe uint GetNativeFlags()
    {
        return Module1.clf(nativeHandle);
    }

    public unsafe BindingSet* native
    {
        get
        {
            return nativeHandle;
        }
    }

    public unsafe uint Id
    {
        get
        {
            // The signed int at offset 84 is reinterpreted as uint, so its bits round-trip
            // unchanged.
            return (uint)(*(int*)((byte*)nativeHandle + 84));
        }
        set
        {
            *(int*)((byte*)nativeHandle + 84) = (int)value;
        }
    }

    public RecordBase Dependency
    {
        get
        {
            return owner;
        }
    }

    public bool IsOwner
    {
        get
        {
            return (object)owner == (object)this;
        }
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void DisposeCore(bool disposing)
    {
        a();
    }

    public void Dispose()
    {
        DisposeCore(true);
        GC.SuppressFinalize(this);
    }

    public class OwnerMarker
    {
    }
}
