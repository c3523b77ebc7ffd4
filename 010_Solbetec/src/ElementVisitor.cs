/// <summary>
/// Empty double-dispatch base that elements' Accept methods call into; subclasses override only the
/// element kinds they handle.
/// </summary>
public class ElementVisitor
{
    public virtual void VisitRecordGroup(CadBlockEntity element)
    {
    }

    public virtual void VisitPolyline3D(Vertex3DBuffer element)
    {
    }

    public virtual void VisitPolyline(VertexBuffer element)
    {
    }

    public virtual void VisitRasterReference(CadMarkerEntity element)
    {
    }

    public virtual void VisitCircle(CircleGeometry element)
    {
    }
}
