/*
 * Draws native drawing-time objects onto a GDI+ surface. The public DrawSegments methods build a
 * DrawTransform from their nine numbers and pass the object to NativeObjectPainter.Paint. Paint
 * chooses the drawing by the object's runtime type: a styled vertex list is stroked, a styled line
 * is stroked and optionally filled row by row, a vertex feature becomes a dot, and a mesh becomes
 * gray triangle outlines. The segments flag switches strokes from one connected polyline to
 * separate pairs of points. The StyledVertexList constructor gathers a line geometry's polyline
 * vertices and copies the line's colour, width and style into the new list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Solbetec.Cad;
using Solbetec.Canvas;
using Solbetec.Geometry;

/// <summary>
/// Where the renderers put a world point on a target. The nine values are the world origin (a,
/// b), a rotation in radians (c), the scale along x and y (d, e), the target's units per pixel
/// along x and y (f, g, the values its BitmapTarget is made with) and the pixel at which the
/// origin lands (h, i). Screen y grows downwards.
/// </summary>
internal sealed class DrawTransform
{
    private readonly double[] _v;

    internal DrawTransform(double a, double b, double c, double d, double e, double f, double g, double h, double i)
    {
        _v = new[] { a, b, c, d, e, f, g, h, i };
    }

    internal PointF ToPixel(double x, double y)
    {
        // The point is moved to the origin first, then rotated by c around it, then scaled from
        // world units to pixels.
        double dx = x - _v[0], dy = y - _v[1];
        double cos = Math.Cos(_v[2]), sin = Math.Sin(_v[2]);
        // Worked example: with origin (0,0), c = 0, d = e = 1, f = g = 0.5 and (h, i) = (100,
        // 100), the world point (10, 10) gives rx = ry = 20 and lands on pixel (120, 80).
        double rx = (dx * cos - dy * sin) * _v[3] / _v[5];
        double ry = (dx * sin + dy * cos) * _v[4] / _v[6];
        // ry is subtracted because screen y grows downwards.
        return new PointF((float)(_v[7] + rx), (float)(_v[8] - ry));
    }

    internal PointF[] ToPixels(IEnumerable<Vertex> vertices)
    {
        List<PointF> points = new List<PointF>();
        foreach (Vertex v in vertices)
            points.Add(ToPixel(v.X, v.Y));
        return points.ToArray();
    }

    /// <summary>A width in world units as pixels, at least one.</summary>
    internal float Width(double width)
    {
        // Only the x scale is used. For example, width 0.2 with d = 1 and f = 0.5 gives 0.4, which
        // is raised to 1.
        return (float)Math.Max(1.0, width * _v[3] / _v[5]);
    }
}

/// <summary>Draws the drawing-time objects (NativeObject kinds) with GDI+.</summary>
internal static class NativeObjectPainter
{
    private static Pen NewPen(Color color, float width, LineStyle style)
    {
        // An empty colour falls back to black.
        Pen pen = new Pen(color.IsEmpty ? Color.Black : color, width);
        // This cast depends on LineStyle's values matching DashStyle's values.
        pen.DashStyle = (DashStyle)style;
        return pen;
    }

    /// <summary>Polylines through the vertices; with segments, each pair of vertices on its own.</summary>
    internal static void Paint(Graphics graphics, DrawTransform transform, NativeObject item, bool segments, DrawRenderOptions options)
    {
        StyledVertexList list = item as StyledVertexList;
        if (list != null)
        {
            using (Pen pen = NewPen(list.OutlineColor, transform.Width(list.LineWidth), list.OutlineStyle))
                Stroke(graphics, pen, transform.ToPixels(list), segments);
            return;
        }
        StyledLine line = item as StyledLine;
        if (line != null)
        {
            using (Pen pen = NewPen(line.LineColor, transform.Width(line.LineWidth), line.LineStyle))
            using (Brush fill = new SolidBrush(line.FillColor))
            {
                foreach (VertexView row in line.Vertices)
                {
                    PointF[] points = transform.ToPixels(row);
                    // A row is filled only when drawn as a polyline, when it has more than two
                    // points and when the fill colour is not fully transparent. The fill comes
                    // before the stroke so that the outline stays on top.
                    if (!segments && points.Length > 2 && line.FillColor.A != 0)
                        graphics.FillPolygon(fill, points);
                    Stroke(graphics, pen, points, segments);
                }
            }
            return;
        }
        VertexFeature feature = item as VertexFeature;
        if (feature != null)
        {
            PointF p = transform.ToPixel(feature.Position.X, feature.Position.Y);
            // This draws a 4×4 pixel dot centred on the point.
            graphics.FillEllipse(Brushes.Black, p.X - 2, p.Y - 2, 4, 4);
            return;
        }
        MeshFeature mesh = item as MeshFeature;
        if (mesh != null)
            PaintMesh(graphics, transform, mesh);
    }

    private static unsafe void PaintMesh(Graphics graphics, DrawTransform transform, MeshFeature mesh)
    {
        // A 32-bit pointer to the face index array is read from offset 36 of the native mesh
        // block. The array holds three vertex indices per triangle.
        uint* faces = (uint*)*(int*)((byte*)mesh.native + 36);
        for (int t = 0; t < mesh.TriangleCount; t++)
        {
            PointF[] corners = new PointF[3];
            for (int k = 0; k < 3; k++)
            {
                Vertex3D v = mesh.GetPoint((int)faces[t * 3 + k]);
                // Only X and Y are drawn; Z is dropped.
                corners[k] = transform.ToPixel(v.X, v.Y);
            }
            graphics.DrawPolygon(Pens.Gray, corners);
        }
    }

    private static void Stroke(Graphics graphics, Pen pen, PointF[] points, bool segments)
    {
        if (segments)
        {
            // Points are joined in pairs, (0,1) then (2,3). An odd last point is skipped, so 5
            // points give 2 lines.
            for (int k = 0; k + 1 < points.Length; k += 2)
                graphics.DrawLine(pen, points[k], points[k + 1]);
        }
        else if (points.Length > 1)
        {
            // DrawLines needs at least two points, which the length check guarantees.
            graphics.DrawLines(pen, points);
        }
    }
}

public static partial class PolylineRenderer
{
    public static void DrawSegments(RenderTarget2 x, NativeObject y, double a, double b, double c, double d, double e, double f, double g, double h, double i, DrawRenderOptions z)
    {
        NativeObjectPainter.Paint(x.Graphics, new DrawTransform(a, b, c, d, e, f, g, h, i), y, false, z);
    }

    public static void DrawSegments(Graphics x, NativeObject y, double a, double b, double c, double d, double e, double f, double g, double h, double i, DrawRenderOptions z)
    {
        // This constructor leaves the caller's Graphics unowned, so disposing the target does not
        // dispose it.
        using (BitmapTarget target = new BitmapTarget(x, f, g))
            DrawSegments(target, y, a, b, c, d, e, f, g, h, i, z);
    }
}

public static partial class SegmentRenderer
{
    public static void DrawSegments(RenderTarget2 x, NativeObject y, double a, double b, double c, double d, double e, double f, double g, double h, double i)
    {
        NativeObjectPainter.Paint(x.Graphics, new DrawTransform(a, b, c, d, e, f, g, h, i), y, true, null);
    }
}

public partial class StyledVertexList
{
    /// <summary>
    /// The vertices of a line's polylines, drawn with its line colour, width and style attributes.
    /// </summary>
    public unsafe StyledVertexList(LineGeometry line)
        : this()
    {
        // All 2D and 3D polylines are appended to one list. When not drawn as segments, they are
        // stroked as one connected polyline.
        foreach (GeometryBase element in line.Geometry)
        {
            VertexBuffer polyline = element as VertexBuffer;
            if (polyline != null)
            {
                foreach (Vertex v in polyline)
                    Add(v);
            }
            Vertex3DBuffer polyline3D = element as Vertex3DBuffer;
            if (polyline3D != null)
            {
                foreach (Vertex3D v in polyline3D)
                    Add(v);
            }
        }
        Color color = RecordAttributes.GetLineColor(line);
        // The colour is written as four floats starting at byte 200 of the native block. Each
        // channel sits half a step above byte/255; for example, 128 gives 128.5/255, which comes
        // back to 128.5 when multiplied by 255.
        float* channels = (float*)((byte*)nativePointer + 196 + 4);
        channels[0] = color.R / 255f + 0.5f / 255f;
        channels[1] = color.G / 255f + 0.5f / 255f;
        channels[2] = color.B / 255f + 0.5f / 255f;
        channels[3] = color.A / 255f + 0.5f / 255f;
        LineWidth = RecordAttributes.GetLineWidth(line);
        OutlineStyle = RecordAttributes.GetLineStyle(line);
    }
}
