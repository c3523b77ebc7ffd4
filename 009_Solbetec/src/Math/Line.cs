using System;
using System.Collections.Generic;
using System.Linq;
using Solbetec.Geometry;
using Solbetec.Geometry.Geometry2D;

namespace Solbetec.Math
{
    /// <summary>
    /// Contains methods for handling Lines.
    /// </summary>
    public sealed class Line
    {
        #region Constructors

        // prevent instantiation of this class
        private Line()
        {
        }
        #endregion

        /// <summary>
        /// Checks whether the given vertex <paramref name="vxToCheck"/> is located
        /// on the line formed by the vertices <paramref name="vxSOL"/> (SOL = start of line) and 
        /// <paramref name="vxEOL"/> (EOL = end of line).
        /// </summary>
        /// <param name="vxSOL">Vertex representing the startpoint of the line.</param>
        /// <param name="vxEOL">Vertex representing the endpoint of the line.</param>
        /// <param name="vxToCheck">Vertex to check for.</param>
        /// <returns>true if <paramref name="vxToCheck"/> lies on the line. False otherwise.</returns>
        public static bool PointOnLine(Vertex vxSOL, Vertex vxEOL, Vertex vxToCheck)
        {
            // Exact test. offTrack is built from products of coordinate differences, so any
            // rounding makes it nonzero. Use the overload with a precision for computed points.
            return OffTrack(vxSOL, vxEOL, vxToCheck) == 0;
        }

        /// <summary>
        /// Checks whether the given vertex <paramref name="vxToCheck"/> is located
        /// on the line formed by the vertices <paramref name="vxSOL"/> (SOL = start of line) and 
        /// <paramref name="vxEOL"/> (EOL = end of line).
        /// </summary>
        /// <param name="vxSOL">Vertex representing the startpoint of the line.</param>
        /// <param name="vxEOL">Vertex representing the endpoint of the line.</param>
        /// <param name="vxToCheck">Vertex to check for.</param>
        /// <param name="precision">the accepted precision for checking.</param>
        /// <returns>true if <paramref name="vxToCheck"/> lies on the line. False otherwise.</returns>
        public static bool PointOnLine(Vertex vxSOL, Vertex vxEOL, Vertex vxToCheck, double precision)
        {
            // precision is compared with the raw cross product, which is the perpendicular
            // distance times the line length, not a plain distance. For a line from (0,0) to
            // (10,0) and the point (5,1) the value is 10, so precision 1 rejects a point only 1
            // unit off.
            double offTrack = OffTrack(vxSOL, vxEOL, vxToCheck);
            return (offTrack >= -precision && offTrack <= precision);
        }

        /// <summary>
        /// Calculates the (positive or negative) offset of the vertex <paramref name="vxToCheck"/> from 
        /// a given line formed by the vertices <paramref name="vxSOL"/> (SOL = start of line) and 
        /// <paramref name="vxEOL"/> (EOL = end of line).
        /// </summary>
        /// <param name="vxSOL">Vertex representing the startpoint of the line.</param>
        /// <param name="vxEOL">Vertex representing the endpoint of the line.</param>
        /// <param name="vxToCheck">Vertex to check for.</param>
        /// <returns>0 if the vertex lies exactly on the line. A positive value if it lies to the left 
        /// of the line or a negative value if it lies to the right of the line.</returns>
        public static double OffTrack(Vertex vxSOL, Vertex vxEOL, Vertex vxToCheck)
        {
            // Cross product of SOL-EOL and vxToCheck-EOL. Example: SOL (0,0), EOL (10,0) and point
            // (5,1) give 0*(-5) - (-10)*1 = 10. The value is positive for a point left of a line
            // running towards +X.
            double offTrack = (vxSOL.Y - vxEOL.Y) * (vxToCheck.X - vxEOL.X) - (vxSOL.X - vxEOL.X) * (vxToCheck.Y - vxEOL.Y);

            return offTrack;
        }

        /// <summary>
        /// Calculates the intersection of a given line formed by the vertices <paramref name="vxSOL"/> (SOL = start of line) and 
        /// <paramref name="vxEOL"/> (EOL = end of line) with a horizontal line at the given y offset <paramref name="valueY"/>.
        /// </summary>
        /// <param name="vxSOL">Vertex representing the startpoint of the line.</param>
        /// <param name="vxEOL">Vertex representing the endpoint of the line.</param>
        /// <param name="valueY">Y coordinate of the horizontal line to check.</param>
        /// <param name="intersection">Parameter taking the resulting vertex coordinating the intersection.</param>
        /// <returns>True if there is an intersection, false otherwise</returns>
        public static bool LineIntersectionHorizontal(Vertex vxSOL, Vertex vxEOL, double valueY, out Vertex intersection)
        {
            // if both vertices are above or below the line, no intersection is possible.
            if (((vxSOL.Y < valueY) && (vxEOL.Y < valueY)) || ((vxSOL.Y > valueY) && (vxEOL.Y > valueY)))
            {
                // The returned vertex is only a placeholder, so callers must check the result
                // before using it.
                intersection = new Vertex();
                return false;
            }

            // If both ys are still the same, a false intersection may result since
            // the lines seem to be parallel. Take care of this.
            if( vxEOL.Y == vxSOL.Y)
            {
                // Reached only when both ends lie on valueY, so the whole segment overlaps the
                // horizontal and its start X stands for it.
                intersection = new Vertex(vxSOL.X, valueY);
                return true;
            }

            // calculate the theoretical x value.
            double x = vxSOL.X + (valueY - vxSOL.Y) * (vxEOL.X - vxSOL.X)/(vxEOL.Y - vxSOL.Y);
            // x above interpolates along the segment, and ends lying on valueY count as hits.
            // Example: (0,0) to (4,2) at valueY 1 gives x = 0 + 1*4/2 = 2.
            intersection  = new Vertex(x, valueY);
            return true;
        }

        /// <summary>
        /// Calculates the intersection of a given line formed by the vertices <paramref name="vxSOL"/> (SOL = start of line) and 
        /// <paramref name="vxEOL"/> (EOL = end of line) with a vertical line at the given x offset <paramref name="valueX"/>.
        /// </summary>
        /// <param name="vxSOL">Vertex representing the startpoint of the line.</param>
        /// <param name="vxEOL">Vertex representing the endpoint of the line.</param>
        /// <param name="valueX">X coordinate of the vertical line to check.</param>
        /// <param name="intersection">Parameter taking the resulting vertex coordinating the intersection.</param>
        /// <returns>True if there is an intersection, false otherwise</returns>
        public static bool LineIntersectionVertical(Vertex vxSOL, Vertex vxEOL, double valueX, out Vertex intersection)
        {
            // if both vertices are to the left or right of the line, no intersection is possible.
            if (((vxSOL.X < valueX) && (vxEOL.X < valueX)) || ((vxSOL.X > valueX) && (vxEOL.X > valueX)))
            {
                intersection = new Vertex();
                return false;
            }

            // If both xs are still the same, a false intersection may result since
            // the lines seem to be parallel. Take care of this.
            if (vxEOL.X == vxSOL.X)
            {
                // Reached only when both ends lie on valueX, so the start Y stands for the
                // overlapping segment.
                intersection = new Vertex(valueX, vxSOL.Y);
                return true;
            }

            // calculate the theoretical y value.
            double y = vxSOL.Y + (valueX - vxSOL.X) * (vxEOL.Y - vxSOL.Y) / (vxEOL.X - vxSOL.X);
            // Example: (0,0) to (4,2) at valueX 2 gives y = 0 + 2*2/4 = 1.
            intersection = new Vertex(valueX, y);
            return true;
        }

        /// <summary>
        /// Returns the point of segment P1-P2 nearest to Pt. This is the projection onto the
        /// infinite line, clamped to the segment's ends.
        /// </summary>
        public static Vertex3D ProjectOnLine(Vertex3D Pt, Vertex3D P1, Vertex3D P2)
        {
            if ((Pt == null) || (P1 == null) || (P2 == null))
                throw new ArgumentNullException("None of the arguments can be null.");
            // Equal points would give a zero edge and a division by zero in the projection below.
            if (P1.Equals(P2))
                throw new ArgumentException("P1 and P2 must be different.");
            
            // See "Distance from a point to a line", Wikipedia.
            var edge = new Vertex3D(P2 - P1);
            var vecPt = new Vertex3D(Pt - P1);
            // Example: P1 (0,0,0), P2 (10,0,0) and Pt (3,4,0) give 30/100 = 0.3 of the edge, so
            // ptProj is (3,0,0).
            var ptProjOntoEdge = edge * Vector.DotProduct(edge, vecPt) / Vector.DotProduct(edge, edge);
            var ptProj = P1 + ptProjOntoEdge;
            
            var v1 = new Vertex3D(ptProj - P1);
            var dot1 = Vector.DotProduct(v1, edge);
            // A negative dot1 means the projection falls before P1, and a positive dot2 means it
            // falls past P2. With the example above, Pt (-2,5,0) yields P1.
            if (dot1 < 0)
                return P1;
            
            var v2 = new Vertex3D(ptProj - P2);
            var dot2 = Vector.DotProduct(v2, edge);
            if (dot2 > 0)
                return P2;

            return ptProj;
        }

        /// <summary>
        /// Shifts each segment sideways by offset, a quarter turn from its direction, then rejoins
        /// the pieces. A negative offset shifts to the other side. Returns null when the line has
        /// fewer than two vertices.
        /// </summary>
        public static LineDouble Wingline(LineDouble line, double offset)
        {
            var segments = new List<VertexList>();

            var a = Vertex.Empty;
            var b = Vertex.Empty;

            foreach (var p in line.Vertices)
            {
                b = p;

                // The first vertex only seeds a, so n vertices give n-1 segments.
                if (!a.Equals(Vertex.Empty))
                {
                    var newSegment = new VertexList();
                    newSegment.Add(new Vertex(a));
                    newSegment.Add(new Vertex(b));

                    segments.Add(newSegment);
                }

                a = b;
            }

            var modifiedSegments = new List<VertexList>();

            for (var i = 0; i < segments.Count; i++)
            {
                var seg = segments[i];
                var direction = Vector.Direction(seg[0], seg[1]);
                var offsetVec = Vector.FromAngle(direction + System.Math.PI / 2) * offset;

                var newSegment = new VertexList();
                newSegment.Add(seg[0] + offsetVec);
                newSegment.Add(seg[1] + offsetVec);
                modifiedSegments.Add(newSegment);
            }

            if (modifiedSegments.Count > 0)
            {
                var modifiedLine = new LineDouble();

                int ip1, ip2;
                ip1 = 0;
                ip2 = 1;
                // The two ends keep the shifted end points. Each inner corner becomes the
                // intersection of consecutive shifted segments taken as infinite lines, so corners
                // are mitred.
                modifiedLine.Vertices.Add(modifiedSegments[ip1][0]);

                while (ip2 < modifiedSegments.Count)
                {
                    var seg1 = modifiedSegments[ip1];
                    var seg2 = modifiedSegments[ip2];

                    Vertex isec;

                    // Consecutive parallel segments have no intersection and add no corner. Their
                    // shifted lines coincide, so the line stays straight.
                    if (LinesIntersect(seg1[0], seg1[1], seg2[0], seg2[1], out isec))
                    {
                        modifiedLine.Vertices.Add(isec);
                    }
                    ip1 += 1;
                    ip2 += 1;
                }

                modifiedLine.Vertices.Add(modifiedSegments[ip1][1]);

                return modifiedLine;
            }

            return null;
        }

        /// <summary>
        /// Checks if two lines are intersecting. If they are, the intersection vertex
        /// is returned in the out parameter.
        /// </summary>
        /// <param name="vertex1">The start vertex of the first line.</param>
        /// <param name="vertex2">The end vertex of the first line</param>
        /// <param name="vertex3">The start vertex of the second line.</param>
        /// <param name="vertex4">The end vertex of the second line.</param>
        /// <param name="intersection">Vertex representing the intersection of the lines </param>
        /// <returns>True if an intersection could be found, false otherwise.</returns>
        public static bool LinesIntersect(Vertex vertex1, Vertex vertex2, Vertex vertex3, Vertex vertex4, out Vertex intersection)
        {
            // Both lines are treated as infinite, so the intersection may lie outside either
            // segment.
            double vx = vertex2.X - vertex1.X;
            double ux = vertex4.X - vertex3.X;

            double vy = vertex2.Y - vertex1.Y;
            double uy = vertex4.Y - vertex3.Y;

            double qx = vertex1.X - vertex3.X;
            double qy = vertex1.Y - vertex3.Y;

            double vlen = System.Math.Sqrt(vx * vx + vy * vy);
            double ulen = System.Math.Sqrt(ux * ux + uy * uy);
            
            // Calculate the dot product between the vector v and u
            double dprod = vx * ux + vy * uy;
            // Calculate the cosinus of the angle between the two vectors
            double cosiAng = dprod / (vlen * ulen);
            double det_vu = uy * vx - ux * vy;
            // Test if the angle is 0° or 180° (the sine is below 1e-8, under which rounding can move
            // the intersection far off), i.e. the lines are parallel and have no intersection, or
            // a line has no length
            if (!(System.Math.Abs(cosiAng) < 1.0) || System.Math.Abs(det_vu / (vlen * ulen)) < 1.0E-08)
            {
                intersection = new Vertex();
                return false;
            }

            // Parallel and zero-length lines are rejected above. t is the fraction along vertex1 to
            // vertex2. Example: (0,0)-(2,2) with (0,2)-(2,0) gives det_vu -8, t 0.5 and the point
            // (1,1).

            double t = (ux * qy - uy * qx) / det_vu;

            intersection = new Vertex(vertex1.X + t * vx, vertex1.Y + t * vy);

            return true;

        }

        /// <summary>
        /// Searches for the intersection of two line segments. Unlike <see cref="LinesIntersect"/> this
        /// does not find intersections if the lines are parallel.
        /// </summary>
        /// <param name="vertex1">Vertex 1 of line 1.</param>
        /// <param name="vertex2">Vertex 2 of line 2.</param>
        /// <param name="vertex3">Vertex 3 of line 2.</param>
        /// <param name="vertex4">Vertex 4 of line 2.</param>
        /// <returns>A vertex with the intersection co-ordinates.</returns>
        public static Vertex SegmentsIntersect(Vertex vertex1, Vertex vertex2, Vertex vertex3, Vertex vertex4)
        {
            // Watch for special cases
            if (vertex2 == vertex4)
                return vertex2;
            if (vertex1 == vertex3)
                return vertex1;
            if (vertex2 == vertex3)
                return vertex2;
            if (vertex1 == vertex4)
                return vertex1;

            // det is zero for parallel or collinear segments. Those get Vertex.Empty unless the
            // endpoint checks above caught them.
            double by = vertex2.Y - vertex1.Y, 
                   dy = vertex4.Y - vertex3.Y,
                   bx = vertex2.X - vertex1.X, 
                   dx = vertex4.X - vertex3.X,
                   det = dy * bx - dx * by;

            if (det == 0)
                return Vertex.Empty;

            double ax = vertex1.X - vertex3.X, 
                   ay = vertex1.Y - vertex3.Y;

            // Find interestion fraction in this line
            double udiv = dx * ay - dy * ax;
            // u is the fraction along 1 to 2 and v the fraction along 3 to 4; both ends count as
            // on the segment. Example: (0,0)-(2,2) with (0,2)-(2,0) gives det -8, u = v = 0.5 and
            // the point (1,1).
            double u = udiv / det;
            
            // intersection not on segment 12
            if (u < 0 || u > 1)
                return Vertex.Empty;

            double vdiv = bx * ay - by * ax;
            double v = vdiv / det;

            // intersection not on segment 34
            if (v < 0 || v > 1)
                return Vertex.Empty;
                        
            return new Vertex(vertex1 + (vertex2 - vertex1) * u);
        }

        /// <summary>
        /// Extends the given <see cref="LineDouble"/> by the given value 
        /// </summary>
        /// <param name="line"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static LineDouble Extend(LineDouble line, double value)
        {
            var extLine = new LineDouble();
            extLine.Vertices.AddRange(line.Vertices);

            // A line with fewer than two vertices comes back as an unchanged copy.
            if (line.Vertices.Count > 1)
            {
                // Both directions point outward: from the second vertex to the first, and from the
                // second-last vertex to the last. A negative value pulls the ends in instead.
                var firstDir = Vector.Direction(line.Vertices[1], line.Vertices[0]);
                var lastDir = Vector.Direction(line.Vertices[line.Vertices.Count - 2], line.Vertices[line.Vertices.Count - 1]);

                var firstVertexWing = Vector.FromAngle(firstDir) * value;
                var lastVertexWing =  Vector.FromAngle(lastDir) * value;

                extLine.Vertices[0] += firstVertexWing;
                extLine.Vertices[line.Vertices.Count - 1]  += lastVertexWing;
            }

            return extLine;
        }


        public static PolygonDouble Widen(LineDouble line, double value)
        {
            if (line.Vertices.Count > 1)
            {
                // Extending first lets the band reach value past each end, giving square caps.
                // Example: (0,0)-(10,0) with value 1 becomes a 12 by 2 rectangle.
                var extLine = Extend(line, value);
                var left = Wingline(extLine, value);
                var right = Wingline(extLine, -value);
                var polygon = new PolygonDouble();

                // One side runs forward and the other reversed, so the outline goes round without
                // crossing itself.
                polygon.Vertices.AddRange(left.Vertices);
                for (var i = right.Vertices.Count - 1; i >= 0; i--)
                {
                    polygon.Vertices.Add(right.Vertices[i]);
                }

                return polygon;
            }

            return new PolygonDouble();
        }
    }
}
