/// <summary>
/// Base visitor for record wrappers: every visit does nothing, and EnterGroup returns true, so
/// ChildCollection.Accept descends into each group unless this is overridden.
/// </summary>
public class GeometryVisitor
{
    public virtual void VisitMesh(MeshGeometry c)
    {
    }

    public virtual void VisitPointCloud(Vertex3DList c)
    {
    }

    public virtual void VisitArea(ArrayRange c)
    {
    }

    public virtual void VisitLine(LineGeometry c)
    {
    }

    public virtual void VisitPoint(PointGeometry c)
    {
    }

    public virtual bool EnterGroup(ChildCollection c)
    {
        return true;
    }

    public virtual void LeaveGroup(ChildCollection c)
    {
    }
}
