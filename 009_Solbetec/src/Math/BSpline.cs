/*
 * Turns a list of control points into a polyline that approximates a B-spline. The uniform paths
 * work out ten blending weights per segment at u = 0, 0.1, ..., 0.9 and mix neighbouring control
 * points with them. The non-uniform path builds a clamped integer knot vector, steps the parameter
 * by 0.1, evaluates each sample with the recursive DeBoor and then appends the last control point.
 * The uniform path returns null for an unsupported degree or too few points.
 */
using Solbetec.Geometry;

namespace Solbetec.Math
{
    public class BSpline
    {
        private static VertexList UniformQuadraticBSpline(VertexList controlPoints)
        {
            // Three points make one segment; each interior point adds ten samples, so n points
            // give (n-2)*10 vertices.
            if (controlPoints.Count < 3)
                return null;

            const double k = 0.5;
            const int spatialResolution = 10;

            var qBlendingFunction = new double[spatialResolution];
            var dBlendingFunction = new double[spatialResolution];
            var pBlendingFunction = new double[spatialResolution];

            for (var u = 0; u < spatialResolution; u++)
            {
                // u runs 0, 0.1, ... 0.9; u = 1 is never sampled, because the next segment's u = 0
                // starts at the same place.
                var uNorm = u/(double) spatialResolution;
                var uNormSquared = uNorm*uNorm;
                // The three weights add up to 2, and k = 0.5 scales them back to a sum of 1. At u
                // = 0 they are 1, 1, 0, so each segment starts at the midpoint of points point-1
                // and point.
                qBlendingFunction[u] = 1.0*uNormSquared - 2.0*uNorm + 1.0;
                dBlendingFunction[u] = -2.0*uNormSquared + 2.0*uNorm + 1.0;
                pBlendingFunction[u] = 1.0*uNormSquared;
            }

            var bspline = new VertexList();
            for (var point = 1; point < controlPoints.Count - 1; point++)
            {
                for (var u = 0; u < spatialResolution; u++)
                {
                    // The scaling by k is applied once, after the three weighted points are
                    // summed.
                    var splinePoint = (controlPoints[point - 1]*qBlendingFunction[u] +
                                       controlPoints[point]*dBlendingFunction[u] +
                                       controlPoints[point + 1]*pBlendingFunction[u])*k;

                    bspline.Add(splinePoint);
                }
            }
            return bspline;
        }

        private static VertexList UniformCubicBSpline(VertexList controlPoints)
        {
            // Four points make one cubic segment; the loop below yields (n-3)*10 vertices for n
            // points.
            if (controlPoints.Count < 4)
                return null;

            // One sixth: the four cubic weights always add up to 6.
            const double k = 0.16666666666666666;
            const int spatialResolution = 10;
            var pty1BlendingFunction = new double[spatialResolution];
            var pty2BlendingFunction = new double[spatialResolution];
            var pty3BlendingFunction = new double[spatialResolution];
            var pty4BlendingFunction = new double[spatialResolution];

            for (var u = 0; u < spatialResolution; u++)
            {
                var uNorm = u/(double) spatialResolution;
                var uNormSquared = uNorm*uNorm;
                var uNormCubed = uNorm*uNormSquared;

                // At u = 0 the weights are 1, 4, 1, 0, so a segment starts at (P[i-1] + 4P[i] +
                // P[i+1]) / 6.
                pty1BlendingFunction[u] = -1.0*uNormCubed + 3.0*uNormSquared - 3.0*uNorm + 1.0;
                pty2BlendingFunction[u] = 3.0*uNormCubed - 6.0*uNormSquared + 4.0;
                pty3BlendingFunction[u] = -3.0*uNormCubed + 3.0*uNormSquared + 3.0*uNorm + 1.0;
                pty4BlendingFunction[u] = 1.0*uNormCubed;
            }

            var bspline = new VertexList();
            for (var point = 1; point < controlPoints.Count - 2; point++)
            {
                for (var u = 0; u < spatialResolution; u++)
                {
                    var splinePoint = (controlPoints[point - 1]*pty1BlendingFunction[u] +
                                       controlPoints[point]*pty2BlendingFunction[u] +
                                       controlPoints[point + 1]*pty3BlendingFunction[u] +
                                       controlPoints[point + 2]*pty4BlendingFunction[u])*k;

                    bspline.Add(splinePoint);
                }
            }
            return bspline;
        }

        /// <summary>
        /// Only degrees 2 and 3 are handled; any other degree gives null.
        /// </summary>
        public static VertexList UniformBSpline(VertexList controlPoints, int polynomialDegree)
        {
            switch (polynomialDegree)
            {
                case 2:
                    return UniformQuadraticBSpline(controlPoints);
                case 3:
                    return UniformCubicBSpline(controlPoints);
            }
            return null;
        }

        public static VertexList NonUniformBSpline(VertexList controlPoints, int polynomialDegree)
        {
            // For 4 points and degree 2 the knot vector is [0,0,0,1,2,2,2], so the parameter runs
            // from 0 up to 2.
            var nodeVector = NodeVector(controlPoints.Count, polynomialDegree);

            var bspline = new VertexList();


            // Samples stop short of the last knot, which is why the last control point is appended
            // after the loop.
            for (double interval = 0; interval < nodeVector[controlPoints.Count + polynomialDegree]; interval += 0.1)
            {
                var v = Vertex.Empty;
                // Picks the largest i that is at most the parameter, so i is the knot span that
                // holds the sample.
                for (var i = 0; i < controlPoints.Count; i++)
                {
                    if (interval >= i)
                    {
                        v = DeBoor(polynomialDegree, polynomialDegree, i, interval, nodeVector, controlPoints);
                    }
                }
                bspline.Add(v);
            }

            // The clamped end of the curve is the last control point itself.
            bspline.Add(controlPoints[controlPoints.Count - 1]);
            return bspline;
        }

        /// <summary>
        /// Each level of recursion makes two calls, so a degree-d sample walks 2^d paths down to
        /// control points cpIndex .. cpIndex+d.
        /// </summary>
        private static Vertex DeBoor(int polynomialDegree, int internalDegree, int cpIndex, double interval,
            int[] nodeVector, VertexList controlPoints)
        {
            if (internalDegree == 0)
            {
                return controlPoints[cpIndex];
            }

            // alfa is where the parameter sits between two knots; it weights the higher-index
            // branch of the blend.
            var alfa = (interval - nodeVector[cpIndex + internalDegree])/
                       (nodeVector[cpIndex + polynomialDegree + 1] - nodeVector[cpIndex + internalDegree]);

            return DeBoor(polynomialDegree, internalDegree - 1, cpIndex, interval, nodeVector, controlPoints)*
                   (1.0 - alfa) +
                   DeBoor(polynomialDegree, internalDegree - 1, cpIndex + 1, interval, nodeVector, controlPoints)*alfa;
        }

        /// <summary>
        /// Builds m+n+1 knots: n+1 zeros, then 1, 2, ... for the interior, then the last value
        /// repeated. This is the clamped form that makes the curve start and end at the end control
        /// points.
        /// </summary>
        private static int[] NodeVector(int m, int n)
        {
            var nv = new int[m + n + 1];

            int value = 0;
            for (var i = 0; i < m + n + 1; i++)
            {
                if (i <= n)
                {
                    nv[i] = value;
                }
                else if (i > m)
                {
                    nv[i] = value;
                }
                else
                {
                    nv[i] = ++value;
                }
            }
            return nv;
        }
    }
}
