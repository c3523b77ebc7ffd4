/*
 * Presents a native 3D vertex array as an IList of Vertex3D. The begin and end addresses are
 * 32-bit ints at offsets 72 and 76, and each vertex is 24 bytes holding X, Y and Z doubles. Count,
 * the indexer and enumeration read that memory directly. Clear passes the range to
 * Module1.ClearRangeEnd, and Accept routes to ElementVisitor.VisitPolyline3D.
 */
using Solbetec.Geometry;
using System;
using System.Collections;
using System.Collections.Generic;

public partial class Vertex3DBuffer : AttributedGeometry, IList<Vertex3D>, ICollection<Vertex3D>, IEnumerable<Vertex3D>, IEnumerable
{
    public class Vertex3DListMarker
    {
    }

    public new unsafe NativeVertex3DListData* native
    {
        get
        {
            return (NativeVertex3DListData*)nativeHandle;
        }
    }

    public override void Accept(ElementVisitor visitor)
    {
        visitor.VisitPolyline3D(this);
    }

    public virtual unsafe int Count
    {
        get
        {
            NativeIndexRange* vertices = (NativeIndexRange*)((byte*)nativeHandle + 72);
            // Begin 5000 and end 5072 give (5072 - 5000) / 24 = 3 vertices.
            return (*(int*)((byte*)vertices + 4) - *(int*)vertices) / 24;
        }
    }

    public virtual object SyncRoot => this;

    public virtual bool IsSynchronized
    {
        get
        {
            return false;
        }
    }

    public virtual bool IsFixedSize
    {
        get
        {
            return false;
        }
    }

    public virtual bool IsReadOnly
    {
        get
        {
            return false;
        }
    }

    public virtual unsafe Vertex3D this[int index]
    {
        get
        {
            // Casting both sides to uint turns a negative index into a huge value, so one
            // comparison rejects it: -1 becomes 4294967295 and throws.
            if ((uint)index < (uint)Count)
            {
                // The element address is begin + index * 24, so index 2 with begin 5000 reads at
                // 5048.
                NativeRecord* vertex = (NativeRecord*)(index * 24 + *(int*)((byte*)nativeHandle + 72));
                Vertex3D result = new Vertex3D(*(double*)vertex, *(double*)((byte*)vertex + 8), *(double*)((byte*)vertex + 16));
                return result;
            }
            // Out-of-range reads throw ArgumentOutOfRangeException instead of touching memory.
            throw new ArgumentOutOfRangeException("index");
        }
        set
        {
            if (index >= 0)
            {
                NativeEntityData* data = nativeHandle;
                NativeVertex3DListData* list = (NativeVertex3DListData*)data;
                // Same count as Count, computed inline; an index equal to the count, such as 3 of
                // 3, throws.
                if (index < (*(int*)((byte*)list + 72 + 4) - *(int*)((byte*)list + 72)) / 24)
                {
                    // Element address = begin + index * 24. X, Y and Z fill the first,
                    // second and third doubles in that order.
                    NativeRecord* vertex = (NativeRecord*)(index * 24 + *(int*)((byte*)data + 72));
                    double z;
                    double y;
                    double x = value.X;
                    y = value.Y;
                    z = value.Z;
                    *(double*)vertex = x;
                    *(double*)((byte*)vertex + 8) = y;
                    *(double*)((byte*)vertex + 16) = z;
                    return;
                }
            }
            throw new ArgumentOutOfRangeException("index");
        }
    }

    public virtual unsafe void Clear()
    {
        Module1.ClearRangeEnd((NativeIndexRange*)((byte*)nativeHandle + 72));
    }

    public virtual IEnumerator<Vertex3D> GetEnumerator()
    {
        // Both the generic and the non-generic enumeration create a Vertex3DEnumerator over this
        // buffer.
        return new Vertex3DEnumerator(this);
    }

    public virtual IEnumerator GetNonGenericEnumerator()
    {
        return new Vertex3DEnumerator(this);
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetNonGenericEnumerator();
    }
}
