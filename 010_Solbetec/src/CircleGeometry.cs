/*
 * Wraps a native circle record whose centre, radius and visibility flag sit at fixed byte offsets,
 * and reads and writes them directly through the handle. The parameterless constructor allocates a
 * new element of kind Step3, the kind GeometryQueries.GetGeometryKind reports for this class.
 * Accept routes the object to ElementVisitor.VisitCircle.
 */
using Solbetec.Geometry;

public class CircleGeometry : AttributedGeometry
{
    public class CircleMarker
    {
    }

    public unsafe CircleGeometry(NativeCircleData* data, GeometryBase.NativeMarker marker)
        : base((NativeLabelData*)data, marker)
    {
    }

    public unsafe CircleGeometry(NativeCircleData* data)
        : base((NativeLabelData*)data)
    {
    }

    public unsafe CircleGeometry()
        : base((NativeLabelData*)Module1.NewElement(OperationStep.Step3))
    {
    }

    /// <summary>
    /// CircleData is the same pointer as the base handle, typed as circle data.
    /// </summary>
    public unsafe NativeCircleData* CircleData
    {
        get
        {
            return (NativeCircleData*)nativeHandle;
        }
    }

    public override void Accept(ElementVisitor visitor)
    {
        visitor.VisitCircle(this);
    }

    /// <summary>
    /// Centre is two doubles at offsets 88 and 96 and radius a double at 104. The setter writes X
    /// to the first double and Y to the second.
    /// </summary>
    public unsafe Vertex Center
    {
        get
        {
            NativeEntityData* data = nativeHandle;
            Vertex result = new Vertex(*(double*)((byte*)data + 88), *(double*)((byte*)data + 96));
            return result;
        }
        set
        {
            NativeSlot2* slot = (NativeSlot2*)((byte*)nativeHandle + 88);
            double y;
            double x = value.X;
            y = value.Y;
            *(double*)slot = x;
            *(double*)((byte*)slot + 8) = y;
        }
    }

    /// <summary>
    /// No range check is made: any double, including a negative one, is written as given.
    /// </summary>
    public unsafe double Radius
    {
        get
        {
            return *(double*)((byte*)nativeHandle + 104);
        }
        set
        {
            *(double*)((byte*)nativeHandle + 104) = value;
        }
    }

    public unsafe bool IsVisible
    {
        get
        {
            // The int at offset 112 is 0 for visible, and any nonzero value reads as hidden.
            return *(int*)((byte*)nativeHandle + 112) == 0;
        }
        set
        {
            int state;
            // The setter only ever writes 0 (visible) or 1 (hidden).
            if (!value)
            {
                state = 1;
            }
            else
            {
                state = 0;
            }
            *(int*)((byte*)nativeHandle + 112) = state;
        }
    }
}
