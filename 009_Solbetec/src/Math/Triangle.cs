using System;
using Solbetec.Geometry; 

namespace Solbetec.Math
{
    /// <summary>
    /// Static helpers for triangles given as three vertices. Vertex methods work in XY, and
    /// Vertex3D methods work in space.
    /// </summary>
    public class Triangle
    {
        /// <summary>
        /// The private constructor leaves only the static members usable.
        /// </summary>
        private Triangle()
        {
        }

        /// <summary>
        /// Signed area from the 2D cross product. It is positive when the vertices run
        /// counter-clockwise in XY, negative when clockwise, and zero when collinear. Example:
        /// (0,0), (1,0), (0,1) gives (1*1 - 0*0) / 2 = 0.5.
        /// </summary>
        static public double EnclosedArea(Solbetec.Geometry.Vertex vertex1, Solbetec.Geometry.Vertex vertex2, Solbetec.Geometry.Vertex vertex3)
        {
            return ((vertex2.X - vertex1.X) * (vertex3.Y - vertex1.Y) - (vertex2.Y - vertex1.Y) * (vertex3.X - vertex1.X)) / 2.0;
        }

        /// <summary>
        /// Returns the Z that the triangle's plane has at the X and Y of vertexToProject, and
        /// ignores its own Z. For a triangle standing vertically, normal.Z is zero, so the division
        /// gives an infinite or NaN result.
        /// </summary>
        static public double ProjectVertex(Solbetec.Geometry.Vertex3D vertexToProject, Solbetec.Geometry.Vertex3D vertex1, Solbetec.Geometry.Vertex3D vertex2, Solbetec.Geometry.Vertex3D vertex3)
        {
            // find the normal vector of the plane spanned by the triangle using cross product
            Vertex3D normal = Vector.CrossProduct(vertex2 - vertex1, vertex3 - vertex1);
            normal /= Vector.Length(normal);

            // Plane equation n·p + d = 0 through vertex1; solving it for Z gives the returned
            // value.
            double d = (vertex1.X * normal.X + vertex1.Y * normal.Y + vertex1.Z * normal.Z) * -1.0;
            return (-d - normal.X * vertexToProject.X - normal.Y * vertexToProject.Y) / normal.Z;
        }

        static public double ProjectVertex(Solbetec.Geometry.Vertex3D vertexToProject, Solbetec.Geometry.Vertex3D[] vertices)
        {
            // Fewer than three vertices yields NaN; elements after the third are ignored.
            if (vertices.GetLength(0) < 3) return double.NaN;

            return ProjectVertex(vertexToProject, vertices[0], vertices[1], vertices[2]);
        }

        /// <summary>
        /// The point is inside when it lies on the same side of all three edges, so either winding
        /// works. An offset of exactly zero counts like a positive one.
        /// </summary>
        static public bool PointOnTriangle(Solbetec.Geometry.Vertex point, Solbetec.Geometry.Vertex vertex1, Solbetec.Geometry.Vertex vertex2, Solbetec.Geometry.Vertex vertex3)
        {
            bool s1 = (Line.OffTrack(vertex1, vertex2, point) < 0.0);
            bool s2 = (Line.OffTrack(vertex2, vertex3, point) < 0.0);
            bool s3 = (Line.OffTrack(vertex3, vertex1, point) < 0.0);
            return (s1 == s2 && s2 == s3);
        }

        static public bool PointOnTriangle(Solbetec.Geometry.Vertex point, Solbetec.Geometry.Vertex[] vertices)
        {
            // Fewer than three vertices yields false; elements after the third are ignored.
            if (vertices.GetLength(0) < 3) return false;

            return PointOnTriangle(point, vertices[0], vertices[1], vertices[2]);
        }

        static public Solbetec.Geometry.Vertex BaryCenter(Solbetec.Geometry.Vertex vtx1, Solbetec.Geometry.Vertex vtx2, Solbetec.Geometry.Vertex vtx3)
        {
            return new Solbetec.Geometry.Vertex((vtx1 + vtx2 + vtx3) / 3.0);
        }

        /// <summary>
        /// Intersects the medians from vtx3 and vtx2, which meet at the same point that BaryCenter
        /// returns.
        /// </summary>
        static public Solbetec.Geometry.Vertex Centroid(Solbetec.Geometry.Vertex vtx1, Solbetec.Geometry.Vertex vtx2, Solbetec.Geometry.Vertex vtx3)
        {
            Solbetec.Geometry.Vertex v;
            Solbetec.Geometry.Vertex u = Vector.HalfWay(vtx1, vtx2);
            Solbetec.Geometry.Vertex w = Vector.HalfWay(vtx1, vtx3);
            Line.LinesIntersect(vtx3, u, vtx2, w, out v);
            return v;
        }

        /// <summary>
        /// Interior angles in radians: index 0 at vertex1, 1 at vertex2 and 2 at vertex3, adding up
        /// to pi. Coincident vertices make Vector.Angle throw DivideByZeroException.
        /// </summary>
        static public double[] GetAngles(Solbetec.Geometry.Vertex vertex1, Solbetec.Geometry.Vertex vertex2, Solbetec.Geometry.Vertex vertex3)
        {
            double[] angles = new double[3];
            Solbetec.Geometry.Vertex v1 = vertex2 - vertex1;
            Solbetec.Geometry.Vertex v2 = vertex3 - vertex1;
            Solbetec.Geometry.Vertex v3 = vertex3 - vertex2;
            angles[0] = Vector.Angle(v1, v2);
            angles[1] = Vector.Angle(v1 * -1.0, v3);
            angles[2] = Vector.Angle(v2 * -1.0, v3 * -1.0);
            return angles;
        }

        // Calculates whether a point (in 3D space)"point" is located inside a triangle ("vertex1", "vertex2" and "vertex3") in 3D space
        static public bool Point3DInside(Solbetec.Geometry.Vertex3D point, Solbetec.Geometry.Vertex3D vertex1, Solbetec.Geometry.Vertex3D vertex2, Solbetec.Geometry.Vertex3D vertex3)
        {
            int left = 0;
            int right = 0;
            Solbetec.Geometry.Vertex3D[] vertices = { vertex1, vertex2, vertex3 };
            // Equals (vertex2 - vertex1) x (vertex3 - vertex1). It is not normalized and is zero
            // for a degenerate triangle.
            Solbetec.Geometry.Vertex3D normal = Vector.CrossProduct(vertex3 - vertex1, vertex3 - vertex2);

            // Visits the edges (2,0), (0,1) and (1,2).
            for (uint i = 2, j = 0; j < 3; i = j, j++)
            {
                Solbetec.Geometry.Vertex3D point1 = vertices[i];
                Solbetec.Geometry.Vertex3D point2 = vertices[j];
                // side lies in the triangle's plane, perpendicular to the edge. Because it is also
                // perpendicular to the normal, distance from the plane does not affect the test,
                // and a point above or below the triangle counts as inside when its projection
                // does.
                Solbetec.Geometry.Vertex3D side = Vector.CrossProduct(point2 - point1, normal);
                // Signed offset from the edge line, multiplied by the edge length and the normal
                // length. Epsilon therefore acts as a tolerance that grows with triangle size.
                // Offsets within Epsilon count for neither side, so points on an edge are inside.
                double distance = Vector.DotProduct(point, side) - Vector.DotProduct(point1, side);
                if (distance > Triangle.Epsilon)
                {
                    left++;
                }
                else if (distance < -Triangle.Epsilon)
                {
                    right++;
                }
                // A point on different sides of two edges is outside, so the loop stops early.
                if ((left > 0) && (right > 0))
                {
                    return false;
                }
            }
            // All three offsets within Epsilon happens for a degenerate triangle, whose zero
            // normal makes every side vector zero.
            if ((left == 0) && (right == 0))
            {
                // Optimization: avoid testing degenerate triangle
                return false;
            }

            return true;
        }

        // Calculates the normal vector of a triangle in 3D space, spanned by 3 points ("vertex1", "vertex2" and "vertex3")
        static public Solbetec.Geometry.Vertex3D NormalVector(Solbetec.Geometry.Vertex3D vertex1, Solbetec.Geometry.Vertex3D vertex2, Solbetec.Geometry.Vertex3D vertex3)
        {
            // Same direction as in Point3DInside, pointing to +Z for counter-clockwise order in
            // XY. Normalize throws DivideByZeroException for collinear vertices.
            Solbetec.Geometry.Vertex3D normal = Vector.CrossProduct(vertex3 - vertex1, vertex3 - vertex2);
            return Vector.Normalize(normal);
        }

        // Calculates the volume of the prism (triangulated column segment) spanned by the input points
        static public double Volume(Solbetec.Geometry.Vertex3D vertex1, Solbetec.Geometry.Vertex3D vertex2, Solbetec.Geometry.Vertex3D vertex3)
        {
            // Signed prism volume between Z = 0 and the triangle: signed area times mean height,
            // so clockwise order gives a negative result. Example: area 0.5 with Z 1, 2, 3 gives
            // 0.5 * 6 / 3 = 1.
            return EnclosedArea((Solbetec.Geometry.Vertex)vertex1, (Solbetec.Geometry.Vertex)vertex2, (Solbetec.Geometry.Vertex)vertex3) * (vertex1.Z + vertex2.Z + vertex3.Z) / 3.0;
        }

        // Calculates the volume ABOVE a horizontal reference surface. If the area is
        // located partially below and above the reference plane, the areas are clipped
        // by the reference plane (to either 3 or 4 sub-areas) and calculation of the volume
        // is carried out recursively.
        static public void Volume(Solbetec.Geometry.Vertex3D vertex1, Solbetec.Geometry.Vertex3D vertex2, Solbetec.Geometry.Vertex3D vertex3, double reference,
                                        ref double volumeAbove, ref double volumeBelow, ref double areaAbove, ref double areaBelow)
        {
            // All four outputs are reset first, so a triangle lying entirely in the reference
            // plane (result 2, not handled below) returns zeros.
            volumeAbove = volumeBelow = areaAbove = areaBelow = 0.0;

            switch (Triangle.IntersectsReference(vertex1, vertex2, vertex3, reference))
            {
                case 1:
                    // Abs makes the results independent of winding. Example: area 2 with Z 1, 2, 3
                    // and reference 0 gives 2 * (6 - 0) / 3 = 4.
                    areaAbove = System.Math.Abs(EnclosedArea((Solbetec.Geometry.Vertex)vertex1, (Solbetec.Geometry.Vertex)vertex2, (Solbetec.Geometry.Vertex)vertex3));
                    volumeAbove = System.Math.Abs(areaAbove * ((vertex1.Z + vertex2.Z + vertex3.Z) - 3.0 * reference) / 3.0);
                    break;
                case -1:
                    areaBelow = System.Math.Abs(EnclosedArea((Solbetec.Geometry.Vertex)vertex1, (Solbetec.Geometry.Vertex)vertex2, (Solbetec.Geometry.Vertex)vertex3));
                    volumeBelow = System.Math.Abs(areaBelow * ((vertex1.Z + vertex2.Z + vertex3.Z) - 3.0 * reference) / 3.0);
                    break;
                case 0:
                    {
                        System.Collections.Generic.List<Solbetec.Geometry.Vertex3D> verticesHigher = new System.Collections.Generic.List<Solbetec.Geometry.Vertex3D>();
                        System.Collections.Generic.List<Solbetec.Geometry.Vertex3D> verticesLower = new System.Collections.Generic.List<Solbetec.Geometry.Vertex3D>();

                        // Case 0 guarantees at least one vertex strictly above the reference and
                        // one strictly below. A vertex exactly at the reference goes with the
                        // higher side.
                        bool v1High = (vertex1.Z >= reference);
                        bool v2High = (vertex2.Z >= reference);
                        bool v3High = (vertex3.Z >= reference);

                        // Walking the outline 1, 2, 3, each vertex goes to its side and each
                        // crossing of edges 1-2, 2-3 and 3-1 into both lists, so both pieces keep
                        // their outline order and a four-point piece splits into (0,1,2) and
                        // (0,2,3). Differing flags mean differing Z, so lambda's denominator is
                        // never zero. A vertex at the reference gives lambda 0 or 1 and repeats
                        // that vertex, which only adds a zero-area piece.
                        if (v1High)
                            verticesHigher.Add(vertex1);
                        else
                            verticesLower.Add(vertex1);

                        if (v1High != v2High)
                        {
                            double lambda = (reference - vertex1.Z) / (vertex2.Z - vertex1.Z);
                            Vertex3D p = new Solbetec.Geometry.Vertex3D((vertex1.X + lambda * (vertex2.X - vertex1.X)), (vertex1.Y + lambda * (vertex2.Y - vertex1.Y)), reference);
                            verticesHigher.Add(p);
                            verticesLower.Add(p);
                        }

                        if (v2High)
                            verticesHigher.Add(vertex2);
                        else
                            verticesLower.Add(vertex2);

                        if (v2High != v3High)
                        {
                            double lambda = (reference - vertex2.Z) / (vertex3.Z - vertex2.Z);
                            Vertex3D p = new Solbetec.Geometry.Vertex3D((vertex2.X + lambda * (vertex3.X - vertex2.X)), (vertex2.Y + lambda * (vertex3.Y - vertex2.Y)), reference);
                            verticesHigher.Add(p);
                            verticesLower.Add(p);
                        }

                        if (v3High)
                            verticesHigher.Add(vertex3);
                        else
                            verticesLower.Add(vertex3);

                        if (v3High != v1High)
                        {
                            double lambda = (reference - vertex3.Z) / (vertex1.Z - vertex3.Z);
                            Vertex3D p = new Solbetec.Geometry.Vertex3D((vertex3.X + lambda * (vertex1.X - vertex3.X)), (vertex3.Y + lambda * (vertex1.Y - vertex3.Y)), reference);
                            verticesHigher.Add(p);
                            verticesLower.Add(p);
                        }

                        // Every piece has all Z on one side of the reference, so the recursive
                        // call ends in case 1, -1 or 2 and never recurses further. Only the
                        // matching above or below outputs are kept.
                        if (verticesHigher.Count == 3)
                        {
                            double v = 0, vb = 0, a = 0, ab = 0;
                            Volume(verticesHigher[0], verticesHigher[1], verticesHigher[2], reference, ref v, ref vb, ref a, ref ab);
                            volumeAbove = v;
                            areaAbove = a;
                        }
                        else if (verticesHigher.Count == 4)
                        {
                            double v1 = 0, v2 = 0, a1 = 0, a2 = 0;
                            double vb1 = 0, vb2 = 0, ab1 = 0, ab2 = 0;
                            Volume(verticesHigher[0], verticesHigher[1], verticesHigher[2], reference, ref v1, ref vb1, ref a1, ref ab1);
                            Volume(verticesHigher[0], verticesHigher[2], verticesHigher[3], reference, ref v2, ref vb2, ref a2, ref ab2);
                            volumeAbove = v1 + v2;
                            areaAbove = a1 + a2;
                        }

                        if (verticesLower.Count == 3)
                        {
                            double v = 0, vb = 0, a = 0, ab = 0;
                            Volume(verticesLower[0], verticesLower[1], verticesLower[2], reference, ref v, ref vb, ref a, ref ab);
                            volumeBelow = vb;
                            areaBelow = ab;
                        }
                        else if (verticesLower.Count == 4)
                        {
                            double v1 = 0, v2 = 0, a1 = 0, a2 = 0;
                            double vb1 = 0, vb2 = 0, ab1 = 0, ab2 = 0;
                            Volume(verticesLower[0], verticesLower[1], verticesLower[2], reference, ref v1, ref vb1, ref a1, ref ab1);
                            Volume(verticesLower[0], verticesLower[2], verticesLower[3], reference, ref v2, ref vb2, ref a2, ref ab2);
                            volumeBelow = vb1 + vb2;
                            areaBelow = ab1 + ab2;
                        }
                    }
                    break;
            }
        }

        // Tests if a triangle consisting of 3 3D points ("vertex1" through "vertex3") intersects a horizontal plane ("reference").
        // +1 is returned if the triangle is located fully on or above the reference plane, -1 if it is located fully on or below it,
        // 2 if all vertices lie in the reference plane and 0 if the triangle intersects the reference plane.
        static private int IntersectsReference(Solbetec.Geometry.Vertex3D vertex1, Solbetec.Geometry.Vertex3D vertex2, Solbetec.Geometry.Vertex3D vertex3, double reference)
        {
            // Each vertex has its own bit (1, 2, 4). allNotAbove gets the bit when Z >= reference,
            // allNotBelow when Z equals it exactly, with no tolerance. Example with reference 0: Z
            // 0, 1, -1 gives 3 and 1, so 0 is returned; Z 0, 0, -1 gives 3 and 3, so -1.
            int allNotAbove = 0;
            int allNotBelow = 0;

            if (vertex1.Z >= reference)
            {
                allNotAbove += 1;
            }
            if (vertex1.Z == reference)
            {
                allNotBelow += 1;
            }

            if (vertex2.Z >= reference)
            {
                allNotAbove += 2;
            }
            if (vertex2.Z == reference)
            {
                allNotBelow += 2;
            }

            if (vertex3.Z >= reference)
            {
                allNotAbove += 4;
            }
            if (vertex3.Z == reference)
            {
                allNotBelow += 4;
            }

            if (allNotAbove == 7) // all are on or above
            {
                if (allNotAbove == allNotBelow) // all are located in the reference plane
                {
                    return 2;
                }
                return 1; // some points are above the reference plane
            }

            // Every vertex at or above the reference lies exactly on it, so none is strictly
            // above.
            if (allNotAbove == allNotBelow) // all are on or below the reference plane
            {
                return -1;
            }
            return 0; // triangle intersects the reference plane
        }

        /// <summary>
        /// Shared mutable tolerance read by Point3DInside; changing it affects every caller.
        /// </summary>
        static public float Epsilon = 0.00001f;
    }

}
