using System;
using System.Collections.Generic;
using NetTopologySuite.Geometries;
using NetTopologySuite.Triangulate;

namespace Solbetec.Geometry
{
    /// <summary>
    /// A geometry under construction: its points (a polyline, or the point cloud a triangulation
    /// is built from), the contour it was copied from, its child geometries and the tolerance
    /// and longest edge that a triangulation keeps to.
    /// </summary>
    public class GeometryBuilder : IDisposable
    {
        public Vertex3DList Points { get; private set; } = new Vertex3DList();

        public List<GeometryBuilder> Children { get; } = new List<GeometryBuilder>();

        public ContourSet Source { get; set; }

        public double Tolerance { get; set; }

        public double MaxEdgeLength { get; set; } = double.PositiveInfinity;

        /// <summary>Starts a polyline through the points; a line needs two.</summary>
        public bool Open(Vertex3DList points)
        {
            if (points == null || points.Count < 2)
                return false;
            Points = points;
            return true;
        }

        public void Add(GeometryBuilder child)
        {
            Children.Add(child);
        }

        /// <summary>Takes every point the sampler gives; a surface needs three.</summary>
        public bool Build(GridSamplerBase sampler)
        {
            Points = new Vertex3DList();
            foreach (Vertex3D point in sampler)
                Points.Add(point);
            return Points.Count >= 3;
        }

        public void Dispose()
        {
        }
    }

    public static class GeometryWriter
    {
        public static void Copy(GeometryBuilder target, ContourSet source)
        {
            target.Source = source;
        }

        public static void SetTolerance(GeometryBuilder builder, double tolerance)
        {
            builder.Tolerance = tolerance;
        }

        public static void SetMaxEdgeLength(GeometryBuilder builder, double maxEdgeLength)
        {
            builder.MaxEdgeLength = maxEdgeLength;
        }
    }

    /// <summary>A triangulated surface: its triangles as corner triples.</summary>
    public class Result
    {
        public List<Vertex3D[]> Triangles { get; } = new List<Vertex3D[]>();
    }
}

namespace Solbetec.Geometry
{
    /// <summary>
    /// Turns a built geometry into a triangulated surface: the Delaunay triangulation (by the
    /// NetTopologySuite package) of the builder's points and the given ones, points nearer than
    /// the builder's tolerance taken as one, without the triangles that have an edge longer than
    /// its longest edge.
    /// </summary>
    public static class TriangulationExporter
    {
        public static Result Export(GeometryBuilder builder, Vertex3DList points)
        {
            List<Coordinate> sites = new List<Coordinate>();
            foreach (Vertex3D point in builder.Points)
                sites.Add(new CoordinateZ(point.X, point.Y, point.Z));
            foreach (Vertex3D point in points)
                sites.Add(new CoordinateZ(point.X, point.Y, point.Z));
            DelaunayTriangulationBuilder triangulation = new DelaunayTriangulationBuilder();
            triangulation.SetSites(sites);
            triangulation.Tolerance = builder.Tolerance;
            NetTopologySuite.Geometries.Geometry triangles = triangulation.GetTriangles(new GeometryFactory());
            Result result = new Result();
            for (int i = 0; i < triangles.NumGeometries; i++)
            {
                Coordinate[] c = triangles.GetGeometryN(i).Coordinates;
                if (c[0].Distance(c[1]) > builder.MaxEdgeLength || c[1].Distance(c[2]) > builder.MaxEdgeLength || c[2].Distance(c[0]) > builder.MaxEdgeLength)
                    continue;
                result.Triangles.Add(new[] { new Vertex3D(c[0].X, c[0].Y, c[0].Z), new Vertex3D(c[1].X, c[1].Y, c[1].Z), new Vertex3D(c[2].X, c[2].Y, c[2].Z) });
            }
            return result;
        }
    }
}
