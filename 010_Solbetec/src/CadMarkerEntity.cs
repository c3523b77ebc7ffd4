/*
 * Wraps a native marker record as attributed geometry and exposes fields of that record by reading
 * and writing at fixed byte offsets from the native handle. The constructors either wrap an
 * existing record or take a new element from Module1.NewElement(Step4). Accept dispatches to
 * VisitRasterReference.
 */
using Solbetec.Geometry;
using System;
using System.Runtime.InteropServices;

public class CadMarkerEntity : AttributedGeometry
{
    public unsafe CadMarkerEntity(NativeMarkerRecord* record, GeometryBase.NativeMarker marker)
        : base((NativeLabelData*)record, marker)
    {
    }

    public unsafe CadMarkerEntity(NativeMarkerRecord* record)
        : base((NativeLabelData*)record)
    {
    }

    public unsafe CadMarkerEntity()
        : base((NativeLabelData*)Module1.NewElement(OperationStep.Step4))
    {
    }

    public unsafe NativeMarkerRecord* MarkerRecord
    {
        get
        {
            return (NativeMarkerRecord*) this.nativeHandle;
        }
    }

    public override void Accept(ElementVisitor visitor)
    {
        visitor.VisitRasterReference(this);
    }

    public unsafe Vertex Position
    {
        get
        {
            NativeEntityData* native = this.nativeHandle;
            // X and Y are consecutive doubles at 0x58 and 0x60. The setter writes the same two
            // slots (0x58 and 0x58+8), so a value that is set reads back unchanged.
            return new Vertex(*((double*) ((nint) native + 0x58)), *((double*) ((nint) native + 0x60)));
        }
        set
        {
            NativeSlot2* textPtr1 = (NativeSlot2*) ((nint) this.nativeHandle + 0x58);
            double num2;
            double axis = value.X;
            num2 = value.Y;
            *((double*) textPtr1) = axis;
            *((double*) ((nint) textPtr1 + 8)) = num2;
        }
    }

    public unsafe double Size
    {
        get
        {
            return *((double*) ((nint) this.nativeHandle + 0x68));
        }
        set
        {
            *((double*) ((nint) this.nativeHandle + 0x68)) = value;
        }
    }

    public unsafe bool IsVisible
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get
        {
            // The int at 0x80 is 0 for visible, and any nonzero value reads as hidden. The setter
            // writes 1 for hidden.
            return (*((int*) ((nint) this.nativeHandle + 0x80)) == 0);
        }
        [param: MarshalAs(UnmanagedType.U1)]
        set
        {
            int num;
            if (!value)
            {
                num = 1;
            }
            else
            {
                num = 0;
            }
            NativeMarkerRecord.NativeVisibility a = (NativeMarkerRecord.NativeVisibility) num;
            *((int*) ((nint) this.nativeHandle + 0x80)) = (int) a;
        }
    }

    public class MarkerStyle
    {
    }
}
