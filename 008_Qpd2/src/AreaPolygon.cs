/// <summary>
/// An area: the corners of a polygon. A scheme or an area flag without one is valid everywhere.
/// </summary>
public class AreaPolygon : Solbetec.Geometry.VertexList
{
}
