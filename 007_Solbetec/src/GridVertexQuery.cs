/*
 * Asks the native grid behind a GridSource whether a vertex lies in a layer; only a native result
 * of 1 counts as true.
 */
using Solbetec.Geometry;

public class GridVertexQuery
{
    private GridSource m_Source;

    public GridVertexQuery(GridSource source)
    {
        m_Source = source;
    }

    public unsafe bool ContainsVertex(Vertex3D vertex, short layer)
    {
        return Module1.ContainsPoint(m_Source.Handle.GetHandle(), vertex.X, vertex.Y, vertex.Z, layer) == 1;
    }
}
