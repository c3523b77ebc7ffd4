using System;
using System.Collections.Generic;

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
    /// <summary>Turns a built geometry into a triangulated surface.</summary>
    public static class TriangulationExporter
    {
        public static Result Export(GeometryBuilder builder, Vertex3DList outline)
        {
            throw new NotImplementedException("triangulation is part 007's QTM job (issue 17)");
        }
    }
}
