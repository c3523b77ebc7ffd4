/*
 * Wraps a native point record whose position is three doubles at offset 88, read and written
 * directly through the handle. The Vertex3D constructor allocates a fresh Point record and then
 * sets Position. Accept routes the object to GeometryVisitor.VisitPoint.
 */
using Solbetec.Geometry;

public class PointGeometry : RecordBase
{
    /// <summary>
    /// Passing a dependency makes that record the owner; the single-argument form makes the point
    /// its own owner.
    /// </summary>
    public unsafe PointGeometry(NativePointData* data, RecordBase dependency)
        : base((BindingSet*)data, dependency)
    {
    }

    public unsafe PointGeometry(NativePointData* data)
        : base((BindingSet*)data)
    {
    }

    public unsafe PointGeometry(Vertex3D position)
        : this((NativePointData*)Module1.NewRecord(Solbetec.Cad.PrimitiveType.Point))
    {
        // The coordinates are written only after the base constructor has stored the new handle.
        Position = position;
    }

    public override void Accept(GeometryVisitor visitor)
    {
        visitor.VisitPoint(this);
    }

    public new unsafe NativePointData* native
    {
        get
        {
            return (NativePointData*)nativeHandle;
        }
    }

    /// <summary>
    /// The position is three consecutive doubles at offsets 88, 96 and 104. The setter stores X,
    /// Y and Z into them in that order.
    /// </summary>
    public unsafe Vertex3D Position
    {
        get
        {
            BindingSet* data = nativeHandle;
            Vertex3D result = new Vertex3D(*(double*)((byte*)data + 88), *(double*)((byte*)data + 96), *(double*)((byte*)data + 104));
            return result;
        }
        set
        {
            NativeRecord* position = (NativeRecord*)((byte*)nativeHandle + 88);
            double z;
            double y;
            double x = value.X;
            y = value.Y;
            z = value.Z;
            *(double*)position = x;
            *(double*)((byte*)position + 8) = y;
            *(double*)((byte*)position + 16) = z;
        }
    }

    /// <summary>
    /// Writes the same three doubles as the Position setter.
    /// </summary>
    public unsafe void SetPosition(Vertex3D p)
    {
        NativeRecord* position = (NativeRecord*)((byte*)nativeHandle + 88);
        double z;
        double y;
        double x = p.X;
        y = p.Y;
        z = p.Z;
        *(double*)position = x;
        *(double*)((byte*)position + 8) = y;
        *(double*)((byte*)position + 16) = z;
    }
}
