public partial class LineGeometry : RecordBase
{
    /// <summary>
    /// The same pointer as the base handle, viewed as line data.
    /// </summary>
    public new unsafe NativeLineData* native
    {
        get
        {
            return (NativeLineData*)nativeHandle;
        }
    }

    public override void Accept(GeometryVisitor visitor)
    {
        visitor.VisitLine(this);
    }

    /// <summary>
    /// Geometry exposes cgo directly, and AddChild adds to that same collection.
    /// </summary>
    public NativeCollection Geometry => cgo;

    public void AddChild(GeometryBase child)
    {
        cgo.Add(child);
    }
}
