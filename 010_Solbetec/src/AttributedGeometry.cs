/// <summary>
/// Adapts a native pointer to GeometryBase; the marker overload leaves ownership off and the other
/// claims it.
/// </summary>
public class AttributedGeometry : GeometryBase
{
    public unsafe AttributedGeometry(NativeLabelData* data, GeometryBase.NativeMarker marker)
        : base((NativeEntityData*)data, marker)
    {
    }

    public unsafe AttributedGeometry(NativeLabelData* data)
        : base((NativeEntityData*)data)
    {
    }
}
