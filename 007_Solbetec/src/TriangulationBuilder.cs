/*
 * Builds a triangulation from a GridSource for a list of points. Each Triangulate overload reads
 * the source through a PointSourceReader limited to the points' bounding outline, builds geometry
 * and exports it with the points. One overload also sets a tolerance and maximum edge length
 * first.
 */
using System;

using Solbetec.Geometry;

public class TriangulationBuilder : IDisposable
{
  public TriangulationBuilder()
  {
  }

  public static Result Triangulate(GridSource source, Vertex3DList points, double tolerance, double maxEdgeLength)
  {
    // Fewer than two points, a null list or a failed build all return a new, default Result.
    if (points != null && points.Count > 1)
    {
      PointSourceReader reader = new PointSourceReader(source);
      reader.SetOutline(CreateOutline(points));
      GeometryBuilder builder = new GeometryBuilder();
      if (builder.Build(reader))
      {
        GeometryWriter.SetTolerance(builder, tolerance);
        GeometryWriter.SetMaxEdgeLength(builder, maxEdgeLength);
        return TriangulationExporter.Export(builder, points);
      }
    }
    return new Result();
  }

  public static Result Triangulate(GridSource source, Vertex3DList points)
  {
    if (points != null && points.Count > 1)
    {
      PointSourceReader reader = new PointSourceReader(source);
      reader.SetOutline(CreateOutline(points));
      GeometryBuilder builder = new GeometryBuilder();
      if (builder.Build(reader))
      {
        return TriangulationExporter.Export(builder, points);
      }
    }
    return new Result();
  }

  private static Envelope CreateOutline(Vertex3DList points)
  {
    OutlineBuilder outline = new OutlineBuilder();
    foreach (Vertex3D point in points)
    {
      Vertex vertex = point;
      outline.Add(vertex);
    }
    // The box grows by 20% of its size, so a width of 100 and height of 50 give Inflate(20, 10).
    outline.Inflate(outline.Width * 0.2, outline.Height * 0.2);
    return outline;
  }

  protected virtual void Dispose34(bool disposing)
  {
  }

  public void Dispose()
  {
    Dispose34(true);
    GC.SuppressFinalize(this);
  }
}
