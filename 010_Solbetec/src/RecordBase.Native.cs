using System;
using System.Drawing;
using Solbetec.Cad;

public partial class RecordBase
{
    /// <summary>The wrapper for a native record of any kind, by the kind word at +0.</summary>
    internal static unsafe RecordBase FromNative(BindingSet* data, RecordBase dependency)
    {
        switch ((PrimitiveType)(*(int*)data))
        {
            case PrimitiveType.Point:
                return new PointGeometry((NativePointData*)data, dependency);
            case PrimitiveType.Line:
                return new LineGeometry((NativeLineData*)data, dependency);
            case PrimitiveType.Area:
                return new ArrayRange((NativeRange*)data, dependency);
            case PrimitiveType.PointCloud:
                return new Vertex3DList((NativeVertex3DRange*)data, dependency);
            case PrimitiveType.TriangleMesh:
                return new MeshGeometry((NativeMeshData*)data, dependency);
            case PrimitiveType.Group:
                return new ChildCollection((DataSlice*)data, dependency);
        }
#pragma warning disable 618
        if (*(int*)data == Module1.LabelKind)
            return new TextLabel((NativeTextLabel*)data, dependency);
#pragma warning restore 618
        return new RecordBase(data, dependency);
    }

    /// <summary>Hands the native record to owner (a group that takes it in) and returns it.</summary>
    internal unsafe BindingSet* a(RecordBase owner)
    {
        this.owner = owner;
        return nativeHandle;
    }

    /// <summary>Frees the native record and all it holds when this wrapper owns it.</summary>
    internal unsafe void a()
    {
        if (IsOwner && nativeHandle != null)
            Module1.DestroyRecord(nativeHandle);
        nativeHandle = null;
    }

    /// <summary>A deep copy, owned by the new wrapper.</summary>
    public virtual unsafe object Clone()
    {
        RecordBase copy = FromNative(Module1.CopyRecord(nativeHandle), null);
        copy.owner = copy;
        return copy;
    }

    internal unsafe void a(Attr key, int value)
    {
        Module1.SetInt(nativeHandle, key, value);
    }

    internal unsafe void a(Attr key, double value)
    {
        Module1.SetDouble(nativeHandle, key, value);
    }

    internal unsafe void a(Attr key, string value)
    {
        Module1.SetString(nativeHandle, key, value);
    }

    /// <summary>Removes an int attribute.</summary>
    internal unsafe void b(Attr key)
    {
        Module1.RemoveInt(nativeHandle, key);
    }

    /// <summary>Removes a double attribute.</summary>
    internal unsafe void e(Attr key)
    {
        Module1.RemoveDouble(nativeHandle, key);
    }

    internal unsafe bool a(Attr key)
    {
        return Module1.HasInt(nativeHandle, key);
    }

    internal unsafe bool d(Attr key)
    {
        return Module1.HasDouble(nativeHandle, key);
    }

    internal unsafe bool g(Attr key)
    {
        return Module1.HasString(nativeHandle, key);
    }

    internal unsafe bool j(Attr key)
    {
        return Module1.HasColor(nativeHandle, key);
    }

    internal unsafe int c(Attr key)
    {
        return Module1.GetInt(nativeHandle, key);
    }

    internal unsafe double f(Attr key)
    {
        return Module1.GetDouble(nativeHandle, key);
    }

    internal unsafe string i(Attr key)
    {
        return Module1.GetString(nativeHandle, key);
    }

    /// <summary>A colour attribute.</summary>
    internal unsafe Color this[Attr key]
    {
        get { return Module1.GetColor(nativeHandle, key); }
        set { Module1.SetColor(nativeHandle, key, value); }
    }
}

public partial class GeometryBase
{
    /// <summary>The wrapper for a native element of any kind, by the kind word at +0; it does not
    /// own the element.</summary>
    internal static unsafe GeometryBase FromNative(NativeEntityData* data)
    {
        NativeMarker marker = new NativeMarker();
        switch ((OperationStep)(*(int*)data))
        {
            case OperationStep.Step1:
                return new VertexBuffer((NativeVertexListData*)data, marker);
            case OperationStep.Step2:
                return new Vertex3DBuffer((NativeVertex3DListData*)data, marker);
            case OperationStep.Step3:
                return new CircleGeometry((NativeCircleData*)data, marker);
            case OperationStep.Step4:
                return new CadMarkerEntity((NativeMarkerRecord*)data, marker);
            case OperationStep.Step5:
                return new CadBlockEntity((NativeBlockRecord*)data, marker);
        }
        return new GeometryBase(data, marker);
    }

    /// <summary>Frees the native element when this wrapper owns it.</summary>
    internal unsafe void a()
    {
        if (ownsHandle && nativeHandle != null)
            Module1.DestroyElement(nativeHandle);
        nativeHandle = null;
    }

    /// <summary>A copy of the element, owned by the new wrapper.</summary>
    public virtual unsafe object Clone()
    {
        GeometryBase copy = FromNative(Module1.CopyElement(nativeHandle));
        copy.ownsHandle = true;
        return copy;
    }
}

public partial class NativeObject
{
    /// <summary>Frees the native object when this wrapper owns it.</summary>
    internal unsafe void b()
    {
        if (ownsHandle && nativePointer != null)
            Module1.Free(nativePointer);
        nativePointer = null;
    }

    /// <summary>A wrapper on the same native object that does not own it.</summary>
    public virtual object Clone()
    {
        NativeObject copy = (NativeObject)MemberwiseClone();
        copy.ownsHandle = false;
        return copy;
    }
}
