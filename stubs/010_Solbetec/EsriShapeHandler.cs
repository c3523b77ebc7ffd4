// Stand-in for the CAD engine's ESRI shape file reader: it hands the reading on to
// NetTopologySuite.IO.Esri.Shapefile and builds the entity tree from the geometries, one record
// per point, line string or polygon part.
using NetTopologySuite.Geometries;
using Solbetec.Geometry;

public static class EsriShapeHandler
{
    public static ChildCollection a(string path, ConversionOptions options, bool limitForView)
    {
        ChildCollection tree = new ChildCollection();
        foreach (Geometry geometry in NetTopologySuite.IO.Esri.Shapefile.ReadAllGeometries(path))
        {
            for (int k = 0; k < geometry.NumGeometries; k++)
                tree.Add(ToRecord(geometry.GetGeometryN(k)));
        }
        return tree;
    }

    private static Vertex3D ToVertex(Coordinate c)
    {
        return new Vertex3D(c.X, c.Y, double.IsNaN(c.Z) ? 0.0 : c.Z);
    }

    private static RecordBase ToRecord(Geometry geometry)
    {
        Polygon polygon = geometry as Polygon;
        if (polygon == null)
        {
            if (geometry is Point)
                return new PointGeometry(ToVertex(geometry.Coordinate));
            LineGeometry line = new LineGeometry();
            Vertex3DBuffer polyline = new Vertex3DBuffer();
            foreach (Coordinate c in geometry.Coordinates)
                polyline.Add(ToVertex(c));
            line.AddChild(polyline);
            return line;
        }
        ArrayRange area = new ArrayRange();
        for (int r = -1; r < polygon.NumInteriorRings; r++)
        {
            LineString ring = r < 0 ? polygon.ExteriorRing : polygon.GetInteriorRingN(r);
            VertexBuffer boundary = new VertexBuffer();
            foreach (Coordinate c in ring.Coordinates)
                boundary.Add(new Vertex(c.X, c.Y));
            PathNode path = new PathNode();
            path.Add(boundary);
            area.Add(path);
        }
        return area;
    }
}
