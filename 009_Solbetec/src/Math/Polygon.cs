using System;
using System.Collections.Generic;
using System.Linq;
using Solbetec.Geometry;
using Solbetec.Geometry.Geometry2D;

namespace Solbetec.Math
{
    /// <summary>
    /// Defines polygon routines.
    /// </summary>
    public class Polygon
    {
        /// <summary>
        /// Checks whether a point is inside the polygon defined by the given vertices.
        /// </summary>
        /// <param name="point">Vertex to check.</param>
        /// <param name="polygon">List of vertices forming the polygon.</param>
        /// <param name="edgesIncluded">Define whether the edges count in. If true is given, 
        /// a point on an edge will be regarded for being inside.</param>
        /// <returns>True if the specified point lies inside the polygon. False if it is not or
        /// if it lies exactly on the edges of the polygon and if <paramref name="edgesIncluded"/> 
        /// is set to false.</returns>
        /// <remarks>
        /// The algorithm is based on the fact that building a vertical line at the x-position 
        /// of the point to check creates two cases: If the polygon is vertically convex at this 
        /// position, the line between the two vertices which are intersected by the vertical line
        /// will have a larger y than the point to check. Whereas a concave position on the 
        /// vertical line intersecting the polygon will yield in at least two intersections
        /// below the point.
        /// 
        /// Based on this fact, a horizontal line can be constructed. If the value for the new x is smaller than 
        /// the point to check, the point lies to the right of the polygon. If it is larger,
        /// it lies to the left. Since there is a 50:50 chance which case holds when 
        /// the concave shape is found, a second horizontal line can be used to 
        /// make sure to cover the whole area of the polygon. Now testing this line for the 
        /// same case (larger or smaller than point's x), the combination of these two 
        /// cases can be used for deciding whether the polygon lies inside or outside. 
        /// If the new horizontal line is smaller than point.X on both tests or both tests are 
        /// larger, the polygon lies inside. Otherwise, it lies outside.
        /// </remarks>
        public static bool PointInsidePolygon(Vertex point, VertexList polygon, bool edgesIncluded)
        {

            // Fewer than three vertices never count as inside, even with edgesIncluded.
            if (polygon.Count < 3)
                return false;

            bool onRightSide = false;
            // Starting v at the last vertex makes the first edge the closing one, so the list need
            // not repeat its first vertex.
            Vertex v = polygon[polygon.Count - 1];
            Vertex w = Vertex.Empty;

            // Counts the edges crossed by the horizontal through point on its left side. Each
            // crossing flips onRightSide, so an odd count means inside.
            foreach (var ww in polygon)
            {
                w = ww;

                // check for lines on the same row as the point
                if (v.Y == w.Y && v.Y == point.Y)
                {
                    // A point lying on a horizontal edge at its own height is decided at once.
                    if ((v.X <= point.X && w.X >= point.X) || (v.X >= point.X && w.X <= point.X))
                        return edgesIncluded;
                }

                Vertex intersection;
                // An edge flips the state only when point.Y is not its lower end, so each edge
                // covers its Y range minus its lowest value. A vertex at the ray's height
                // therefore counts once where the outline passes through, twice at a local top and
                // never at a local bottom, which keeps the parity right.
                if (Line.LineIntersectionHorizontal(v, w, point.Y, out intersection))
                {
                    // Exact comparison, so only points exactly on an edge take this path.
                    if (intersection.X == point.X)
                        return edgesIncluded;

                    // if the two vertices v, w are on the same horizontal draw a second horizontal line
                    // to make finding the correct answer more stable
                    if (v.Y == point.Y && w.Y == point.Y)
                    {
                        if ((point.X >= v.X && point.X <= (w.X)) || (point.X <= v.X && point.X >= (w.X)))
                            onRightSide = !onRightSide;
                    }
                    else
                    {
                        // First a horizontal line is drawn (the intersection), then it is tested
                        // whether this horizontal is less than the point's x value. So if this is 
                        // the case, the point lies to the right of the horizontal test line. If it is not, 
                        // it is to the left. Now if the point's y value is identical to 
                        // the test horizontals y, regard as not inside. >and< change the orientation
                        // only of y is not smaller than the smaller of v.Y and w.Y. This will make sure
                        // we regard the edge t, t-1 but not t-1, t-2 (or the other way round). So if
                        // the line is collinear with the point in the vertical, this case will be ignored by 
                        // the algorithm.
                        if ((intersection.X < point.X) && (point.Y != System.Math.Min(v.Y, w.Y)))
                            onRightSide = !onRightSide;
                    }
                }

                v = w;
            }

            return onRightSide;
        }

        /// <summary>
        /// Calculates the area described by a <see cref="VertexList"/>.
        /// </summary>
        /// <param name="vertices">The polygon to calculate the area of.</param>
        /// <returns>The area described by <paramref name="vertices"/>
        /// </returns>
        /// <remarks>
        /// The calculation is based on the algorithm shown in the "weather teletype transmission standards" 
        /// of the U.S. Dep. of Commerce':
        /// 
        /// <code>
        /// A = 1/2 * ∑ x(t)*[y(t+1) - y(t-1)]. 
        /// 
        /// with t0 &lt; t &lt; tn. For t0 = -1 the Vertex at nt is used and for tn+1 the Vertex at 0.
        /// </code>
        /// 
        /// To avoid high overhead both in calculation and memory consumption, the 
        /// multiplying of t * a is executed in the same step as it is calculated.
        /// </remarks>
        public static double Area(VertexList vertices)
        {
            // The result is a signed area: positive when the vertices run counterclockwise with Y
            // increasing upward.
            if (vertices.Count < 3)
                return 0;

            double area = 0;

            int current = 0;
            int last = 0;
            int next = vertices.Count - 1;

            // The loop covers indices 1 to n-2, and the two lines after it add the wrapping terms
            // for n-1 and 0. Example: (0,0), (1,0), (1,1), (0,1) give terms 1, 1, 0, 0 and area 1.
            for (current = current + 1; current != vertices.Count - 1; current=next)
            {
                next = current + 1;
                area += vertices[current].X * (vertices[next].Y - vertices[last].Y);
                last = current;
            }
            area += vertices[current].X * (vertices[0].Y - vertices[last].Y);
            area += vertices[0].X * (vertices[1].Y - vertices[current].Y);
            
            return area * 0.5;
        }

        /// <summary>
        /// Determines whether a given <see cref="VertexList"/> is described in a clockwise direction
        /// by calculating the area of it. If the area is smaller zero, the polygon
        /// will be considered as being clockwise ordered.
        /// </summary>
        /// <param name="vertices">The polygon to check.</param>
        /// <returns>true if <paramref name="vertices"/> are ordered clockwise, false if counterclockwise.</returns>
        public static bool IsClockwise(VertexList vertices)
        {
            // A zero area, as for collinear points, counts as counterclockwise.
            return Area(vertices) < 0;
        }

        /// <summary>
        /// Calculates the centroid of a given polygon.
        /// </summary>
        /// <param name="vertices">A list of vertices describing the polygon.</param>
        /// <returns>A vertex the center, i.e. the centroid of the polygon or 
        /// <see cref="Vertex.Empty"/> if <paramref name="vertices"/> describes an empty
        /// polygon with <see cref="VertexList.Count"/> &lt; 3.</returns>
        public static Vertex Centroid(VertexList vertices)
        {
            if (vertices.Count < 3)
                return Vertex.Empty;

            // calculate the boundary
            var bounds = new BoundaryFinderDouble();
            // Coordinates are scaled into the bounding box so each lies between 0 and 1, which
            // keeps the products small for large coordinates. They are scaled back at the end.
            bounds.Check(vertices);
            var offs = bounds.TopLeft;
            var dims = new Vertex(bounds.Width, bounds.Height);

            Vertex result = new Vertex();
            double sum = 0, pointSum;

            for (int i = 0; i < vertices.Count - 1; i++)
            {
                int i2 = i + 1;

                Vertex v1 = vertices[i];

                pointSum = (
                    ((v1.X - offs.X) / dims.X) * (vertices[i2].Y - offs.Y) / dims.Y
                    -
                    ((vertices[i2].X - offs.X) / dims.X) * (v1.Y - offs.Y) / dims.Y
                    );

                // pointSum is the cross term of one edge. sum ends as twice the signed area in
                // scaled units, and the centroid is result / (3 * sum).
                sum += pointSum;

                result += new Vertex(((vertices[i] - offs) / dims + (vertices[i2] - offs) / dims) * pointSum);

            }
            // handle the single case as an exception 
            {
                // n-1 to 0
                Vertex v1 = vertices[vertices.Count - 1];
                pointSum = ((v1.X - offs.X) / dims.X) * (vertices[0].Y - offs.Y) / dims.Y
                    -
                    ((vertices[0].X - offs.X) / dims.X) * (vertices[vertices.Count - 1].Y - offs.Y) / dims.Y;

                sum += pointSum;

                result += new Vertex(((vertices[vertices.Count - 1] - offs) / dims + (vertices[0] - offs) / dims) * pointSum);

                // Zero area, as for collinear points, has no centroid, so the first vertex is
                // returned instead.
                if (sum == 0)
                    return vertices[0];

                result /= sum * 3;

                // Back to the original coordinates. Example: the unit square gives (0.5, 0.5)
                // whichever way it runs, since the sign cancels.
                result = result * dims + offs;
                return result;
            }
        }
    }
}
