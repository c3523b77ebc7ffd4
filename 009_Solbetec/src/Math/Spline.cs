using Solbetec.Geometry;
using Solbetec.Math.Algebra;

namespace Solbetec.Math
{
    public class Spline
    {
        public enum SplineTypes
        {
            BezierUniform,
            BSplineUniform,
            BSplineNonUniform,
            Lagrange,
            HermiteSpline
        }

        /// <summary>
        /// Each row of four holds one control point's weight as coefficients of t³, t², t and 1.
        /// Example: row 0 is -t³+3t²-3t+1.
        /// </summary>
        private static double[] UniformCubicBezierMatrix = new[] {
			-1d, 3d, -3d, 1d,
			3d, -6d, 3d, 0d,
			-3d, 3d, 0d, 0d,
			1d, 0d, 0d, 0d
		};

        private static double[] UniformCubicBSplineMatrix = new[]{
			-1/6d, 1/2d, -1/2d, 1/6d,
			1/2d, -1d, 0d, 2/3d,
			-1/2d, 1/2d, 1/2d, 1/6d,
			1/6d, 0d, 0d, 0d
		};

        /// <summary>
        /// Cubic Lagrange weights through the four points at t = -1, 0, 1 and 2, so each segment
        /// passes through its two middle control points. Example: row 1 is (t³-2t²-t+2)/2.
        /// </summary>
        private static double[] LagrangeMatrix = new[]{
			-1/6d, 1/2d, -1/3d, 0d,
			1/2d, -1d, -1/2d, 1d,
			-1/2d, 1/2d, 1d, 0d,
			1/6d, 0d, -1/6d, 0d
		};

        private static double[] HermiteSplineMatrix = new[]{
			2d,	-3d, 0d,	1d,
            -2d, 3d, 0d,  0d,
			1d, -2d, 1d,  0d,
			1d, -1d, 0d,  0d
		};

        /// <summary>
        /// BSplineNonUniform has no fixed matrix and returns null; GenerateCubicSpline hands it to
        /// BSpline.NonUniformBSpline.
        /// </summary>
        private static MatrixD GetMatrix(SplineTypes splineType)
        {
            switch (splineType)
            {
                case SplineTypes.BezierUniform:
                    return new MatrixD(4, 4, UniformCubicBezierMatrix);
                case SplineTypes.BSplineUniform:
                    return new MatrixD(4, 4, UniformCubicBSplineMatrix);
                case SplineTypes.HermiteSpline:
                    return new MatrixD(4, 4, HermiteSplineMatrix);
                case SplineTypes.Lagrange:
                    return new MatrixD(4, 4, LagrangeMatrix);
                default:
                    return null;
            }
        }

        public static VertexList GenerateCubicSpline(VertexList controlPoints, SplineTypes splineType, int pointsPerSegment)
        {
            // The non-uniform B-spline is clamped to the first and last control points and
            // samples its own parameter steps, so pointsPerSegment does not apply to it.
            if (splineType == SplineTypes.BSplineNonUniform)
                return BSpline.NonUniformBSpline(controlPoints, 3);
            var m = GetMatrix(splineType);
            // The weights depend only on t, so they are computed once and reused for every
            // segment.
            var tVec = new double[4, pointsPerSegment];

            for (int nIdx = 0; nIdx < pointsPerSegment; nIdx++)
            {
                // t runs from 0 up to (n-1)/n and never reaches 1. Example: pointsPerSegment 4
                // gives t = 0, 0.25, 0.5, 0.75.
                var t = nIdx / (double)pointsPerSegment;
                var t2 = t * t;
                var t3 = t * t2;
                for (int m1row = 0; m1row < 4; m1row++)
                {
                    tVec[m1row, nIdx] = m[m1row, 0] * t3 + m[m1row, 1] * t2 + m[m1row, 2] * t + m[m1row, 3];
                }
            }

            var sPoints = new VertexList();
            // Segment i blends points i-1 to i+2, so Count control points give
            // (Count-3)*pointsPerSegment output points. Fewer than 4 control points give an empty
            // list.
            for (int i = 1; i < controlPoints.Count - 2; i++)
            {
                for (int nIdx = 0; nIdx < pointsPerSegment; nIdx++)
                {
                    var v = controlPoints[i - 1] * tVec[0, nIdx] +
                            controlPoints[i] * tVec[1, nIdx] +
                            controlPoints[i + 1] * tVec[2, nIdx] +
                            controlPoints[i + 2] * tVec[3, nIdx];
                    sPoints.Add(v);
                }
            }
            return sPoints;
        }
    }
}
