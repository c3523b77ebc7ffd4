/*
 * Static helpers for an ellipse given by its semi-axes: eccentricity, an approximate perimeter,
 * and an outline sampled at equal steps of the parametric angle and rotated about the centre.
 */
using System;
using Solbetec.Geometry;

namespace Solbetec.Math
{
    public class Ellipse
    {
        private Ellipse()
        {
        }

        public static double Eccentricity(double semiMajorAxis, double semiMinorAxis)
        {
            // Expects the semi-major axis to be at least the semi-minor one; otherwise the square
            // root gets a negative argument and returns NaN.
            return System.Math.Sqrt(1 - ((semiMinorAxis*semiMinorAxis)/(semiMajorAxis*semiMajorAxis)));
        }

        public static double Circumference(double semiMajorAxis, double semiMinorAxis)
        {
            var x = 3*(semiMajorAxis + semiMinorAxis);
            var y = 3*semiMajorAxis + semiMinorAxis;
            var z = 3*semiMinorAxis + semiMajorAxis;
            // A closed-form approximation. For a circle of radius r it reduces to π(6r - 4r) = 2πr
            // exactly.
            return System.Math.PI*(x - System.Math.Sqrt(y*z));
        }

        public static VertexList ToPoints(Vertex center, double semiMajorAxis, double semiMinorAxis, double angle,
            int stepSize)
        {
            if (stepSize < 4)
                stepSize = 36;

            var points = new VertexList();
            // The rotation uses the negated angle. With angle 90, the point at theta 0 lands at
            // (center.X, center.Y - semiMajorAxis).
            var phi = -Conversions.AngleToRadians(angle);
            var sinphi = System.Math.Sin(phi);
            var cosphi = System.Math.Cos(phi);
            for (var theta = 0.0; theta < 360.0; theta += 360.0/stepSize)
            {
                var a = Conversions.AngleToRadians(theta);
                var sintheta = System.Math.Sin(a);
                var costheta = System.Math.Cos(a);

                Vertex p = default(Vertex);
                // A parametric point (a·cosθ, b·sinθ) is rotated by phi and then shifted to the
                // centre.
                p.X = center.X + (semiMajorAxis*costheta*cosphi - semiMinorAxis*sintheta*sinphi);
                p.Y = center.Y + (semiMajorAxis*costheta*sinphi + semiMinorAxis*sintheta*cosphi);
                points.Add(p);
            }
            return points;
        }
    }
}
