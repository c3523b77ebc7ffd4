/*
 * Presents a native 2D vertex array as an IList of Vertex. The begin and end addresses are 32-bit
 * ints at offsets 72 and 76, and each vertex is 16 bytes holding X and Y doubles. Count and the
 * indexer read that memory directly. Clear passes the range to Module1.ResetVectorEnd, and Accept
 * routes to ElementVisitor.VisitPolyline.
 */
using Solbetec.Geometry;
using System;
using System.Collections;
using System.Collections.Generic;

public partial class VertexBuffer : AttributedGeometry, IList<Vertex>, ICollection<Vertex>, IEnumerable<Vertex>, IEnumerable
{
    public class VertexListMarker
    {
    }

    public new unsafe NativeVertexListData* native
    {
        get
        {
            return (NativeVertexListData*)nativeHandle;
        }
    }

    public override void Accept(ElementVisitor visitor)
    {
        visitor.VisitPolyline(this);
    }

    public virtual unsafe int Count
    {
        get
        {
            HandleRecord* vertices = (HandleRecord*)((byte*)nativeHandle + 72);
            // Subtraction binds before the shift, so this is (end - begin) / 16: begin 2000 and
            // end 2048 give 3 vertices.
            return *(int*)((byte*)vertices + 4) - *(int*)vertices >> 4;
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

    public virtual unsafe Vertex this[int index]
    {
        get
        {
            // Negative indices and indices at or past Count throw before any memory is read.
            if (index >= 0 && index < Count)
            {
                // The element address is begin + index * 16, so index 1 with begin 2000 reads X at
                // 2016 and Y at 2024.
                NativeSlot2* slot = (NativeSlot2*)(index * 16 + *(int*)((byte*)nativeHandle + 72));
                Vertex result = new Vertex(*(double*)slot, *(double*)((byte*)slot + 8));
                return result;
            }
            throw new ArgumentOutOfRangeException("index");
        }
        set
        {
            if (index >= 0)
            {
                NativeEntityData* data = nativeHandle;
                NativeVertexListData* list = (NativeVertexListData*)data;
                // Same count as Count, computed inline from the same two fields.
                if (index < *(int*)((byte*)list + 72 + 4) - *(int*)((byte*)list + 72) >> 4)
                {
                    // Element address = begin + index * 16. The X value goes to the first double
                    // and the Y value to the second.
                    NativeSlot2* slot = (NativeSlot2*)(index * 16 + *(int*)((byte*)data + 72));
                    double y;
                    double x = value.X;
                    y = value.Y;
                    *(double*)slot = x;
                    *(double*)((byte*)slot + 8) = y;
                    return;
                }
            }
            throw new ArgumentOutOfRangeException("index");
        }
    }

    public virtual unsafe void Clear()
    {
        Module1.ResetVectorEnd((HandleRecord*)((byte*)nativeHandle + 72));
    }

    public virtual IEnumerator<Vertex> GetEnumerator()
    {
        // VertexEnumerator serves both enumeration interfaces.
        return new VertexEnumerator(this);
    }

    public virtual IEnumerator GetNonGenericEnumerator()
    {
        return new VertexEnumerator(this);
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetNonGenericEnumerator();
    }
}
