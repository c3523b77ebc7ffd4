/// <summary>The base of the polygon and polyline scene nodes.</summary>
public class GeometryNodeBase
{
}
