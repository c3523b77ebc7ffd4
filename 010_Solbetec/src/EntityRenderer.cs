/// <summary>
/// A base visitor whose two virtual methods do nothing until a subclass overrides them.
/// </summary>
public class EntityRenderer
{
    public virtual void VisitLine(ArrayRange range, StyledLine style)
    {
    }

    public virtual void VisitPolyline(LineGeometry line, StyledVertexList vertices)
    {
    }
}
