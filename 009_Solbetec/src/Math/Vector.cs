/*
 * Static 2D and 3D vector helpers over Vertex and Vertex3D, used by Triangle for normals, angles
 * and midpoints. The methods build on each other: the Distance overloads subtract and call Length,
 * Length takes the root of SquaredLength, and Angle divides DotProduct by the product of both
 * lengths. Where a zero length would end up as a divisor, the method throws DivideByZeroException
 * instead of returning NaN or infinity.
 */
using System;
using Solbetec.Geometry;

namespace Solbetec.Math
{
    public class Vector
    {

        static public Solbetec.Geometry.Vertex HalfWay(Solbetec.Geometry.Vertex vtx1, Solbetec.Geometry.Vertex vtx2)
        {
            return (vtx1 + vtx2) * 0.5;
        }

        static public Solbetec.Geometry.Vertex3D HalfWay(Solbetec.Geometry.Vertex3D vtx1, Solbetec.Geometry.Vertex3D vtx2)
        {
            return (vtx1 + vtx2) * 0.5;
        }

        /// <summary>
        /// Skips the square root, so it is cheaper than Length when only comparing sizes.
        /// </summary>
        static public double SquaredLength(Solbetec.Geometry.Vertex3D vtx)
        {
            return (vtx.X * vtx.X + vtx.Y * vtx.Y + vtx.Z * vtx.Z);
        }

        static public double Length(Solbetec.Geometry.Vertex3D vtx)
        {
            return System.Math.Sqrt(Vector.SquaredLength(vtx));
        }

        static public double SquaredLength(Solbetec.Geometry.Vertex vtx)
        {
            return (vtx.X * vtx.X + vtx.Y * vtx.Y);
        }

        static public double Length(Solbetec.Geometry.Vertex vtx)
        {
            return System.Math.Sqrt(Vector.SquaredLength(vtx));
        }

        static public double Distance(Solbetec.Geometry.Vertex vtx1, Solbetec.Geometry.Vertex vtx2)
        {
            Solbetec.Geometry.Vertex distance = vtx2 - vtx1;
            return Vector.Length(distance);
        }

        static public double SquaredDistance(Solbetec.Geometry.Vertex vtx1, Solbetec.Geometry.Vertex vtx2)
        {
            Solbetec.Geometry.Vertex distance = vtx2 - vtx1;
            return Vector.SquaredLength(distance);
        }

        static public double Distance(Solbetec.Geometry.Vertex3D vtx1, Solbetec.Geometry.Vertex3D vtx2)
        {
            Solbetec.Geometry.Vertex3D distance = vtx2 - vtx1;
            return Vector.Length(distance);
        }

        static public double SquaredDistance(Solbetec.Geometry.Vertex3D vtx1, Solbetec.Geometry.Vertex3D vtx2)
        {
            Solbetec.Geometry.Vertex3D distance = vtx2 - vtx1;
            return Vector.SquaredLength(distance);
        }

        /// <summary>
        /// Direction of the vector from vtx1 to vtx2. For example, (0,0) to (0,1) gives π/2.
        /// </summary>
        static public double Direction(Solbetec.Geometry.Vertex vtx1, Solbetec.Geometry.Vertex vtx2)
        {
            Solbetec.Geometry.Vertex u = vtx2 - vtx1;
            return Vector.Direction(u);
        }

        static public double Direction(Solbetec.Geometry.Vertex vtx)
        {
            // Atan2 measures counterclockwise from the +X axis and returns a value in [-π, π],
            // with the quadrant taken from both signs.
            return (System.Math.Atan2(vtx.Y, vtx.X));
        }

        /// <summary>
        /// The result is unsigned, in [0, π], and the order of the two arguments does not matter.
        /// </summary>
        static public double Angle(Solbetec.Geometry.Vertex vtx1, Solbetec.Geometry.Vertex vtx2)
        {
            double lengths = (Vector.Length(vtx1) * Vector.Length(vtx2));
            if (lengths == 0.0) throw new System.DivideByZeroException("Solbetec.Math.Vector.Angle");
            // Rounding can push the cosine slightly past ±1, where Acos returns NaN, so the ratio
            // is clamped first. For example, (1,0) and (0,2) give dot 0 over length 2, so the
            // result is π/2.
            return System.Math.Acos(System.Math.Max(-1.0, System.Math.Min(1.0, (Vector.DotProduct(vtx1, vtx2) / lengths))));
        }

        static public double Angle(Solbetec.Geometry.Vertex3D vtx1, Solbetec.Geometry.Vertex3D vtx2)
        {
            double lengths = Vector.Length(vtx1) * Vector.Length(vtx2);
            if (lengths == 0.0) throw new System.DivideByZeroException("Solbetec.Math.Vector.Angle");
            return System.Math.Acos(System.Math.Max(-1.0, System.Math.Min(1.0, Vector.DotProduct(vtx1, vtx2) / lengths)));
        }

        /// <summary>
        /// |cos| near 1 accepts both the same and the opposite direction: an angle of π gives 1 - 1
        /// = 0 &lt; 1e-8. A zero-length input throws through Angle.
        /// </summary>
        static public bool IsParallel(Solbetec.Geometry.Vertex vtx1, Solbetec.Geometry.Vertex vtx2)
        {
            double angle = Vector.Angle(vtx1, vtx2);
            return ((1.0 - System.Math.Abs(System.Math.Cos(angle))) < 1.0E-08);
        }

        /// <summary>
        /// The test is exact equality with zero and has no tolerance like IsParallel, so nearly
        /// perpendicular vectors return false.
        /// </summary>
        static public bool IsPerpendicular(Solbetec.Geometry.Vertex vtx1, Solbetec.Geometry.Vertex vtx2)
        {
            return (Vector.DotProduct(vtx1, vtx2) == 0.0);
        }

        static public bool IsPerpendicular(Solbetec.Geometry.Vertex3D vtx1, Solbetec.Geometry.Vertex3D vtx2)
        {
            return (Vector.DotProduct(vtx1, vtx2) == 0.0);
        }

        static public Solbetec.Geometry.Vertex3D Normalize(Solbetec.Geometry.Vertex3D vtx)
        {
            double length = Vector.Length(vtx);
            if (length == 0.0) throw new System.DivideByZeroException("Solbetec.Math.Vector.Normalize");
            // Dividing once and then multiplying each component by the reciprocal gives the unit
            // vector.
            double invLength = (1.0 / length);
            return new Solbetec.Geometry.Vertex3D((vtx.X * invLength), (vtx.Y * invLength), (vtx.Z * invLength));
        }

        static public Solbetec.Geometry.Vertex Normalize(Solbetec.Geometry.Vertex vtx)
        {
            double length = Vector.Length(vtx);
            if (length == 0.0) throw new System.DivideByZeroException("Solbetec.Math.Vector.Normalize");
            double invLength = (1.0 / length);
            return new Solbetec.Geometry.Vertex((vtx.X * invLength), (vtx.Y * invLength));
        }

        static public Solbetec.Geometry.Vertex FromAngle(double angle)
        {
            return new Solbetec.Geometry.Vertex(System.Math.Cos(angle), System.Math.Sin(angle));
        }

        /// <summary>
        /// Rotates 90° counterclockwise: (1,0) becomes (0,1).
        /// </summary>
        static public Solbetec.Geometry.Vertex Perpendicular(Solbetec.Geometry.Vertex vtx)
        {
            return new Solbetec.Geometry.Vertex(-vtx.Y, vtx.X);
        }

        static public Solbetec.Geometry.Vertex Bisect(Solbetec.Geometry.Vertex vtx1, Solbetec.Geometry.Vertex vtx2)
        {
            // Both inputs are made unit length first so the longer one does not pull the result
            // toward itself. For example, (2,0) and (0,5) become (1,0) + (0,1), giving about
            // (0.707, 0.707). Opposite inputs sum to zero and the last Normalize throws.
            vtx1 = Vector.Normalize(vtx1);
            vtx2 = Vector.Normalize(vtx2);
            return Vector.Normalize(vtx1 + vtx2);
        }

        static public double DotProduct(Solbetec.Geometry.Vertex3D lhs, Solbetec.Geometry.Vertex3D rhs)
        {
            return lhs.X * rhs.X + lhs.Y * rhs.Y + lhs.Z * rhs.Z;
        }

        static public double DotProduct(Solbetec.Geometry.Vertex lhs, Solbetec.Geometry.Vertex rhs)
        {
            return lhs.X * rhs.X + lhs.Y * rhs.Y;
        }

        /// <summary>
        /// Right-handed: (1,0,0) × (0,1,0) gives (0,0,1). Swapping the arguments flips the sign.
        /// </summary>
        static public Solbetec.Geometry.Vertex3D CrossProduct(Solbetec.Geometry.Vertex3D lhs, Solbetec.Geometry.Vertex3D rhs)
        {
            return new Solbetec.Geometry.Vertex3D(lhs.Y * rhs.Z - lhs.Z * rhs.Y, lhs.Z * rhs.X - lhs.X * rhs.Z, lhs.X * rhs.Y - lhs.Y * rhs.X);
        }

        /// <summary>
        /// Rise over horizontal run, with the run taken from the Vertex casts. For example, (0,0,0)
        /// to (3,4,10) gives 10 / 5 = 2. Points stacked vertically have zero run and throw.
        /// </summary>
        static public double Slope(Solbetec.Geometry.Vertex3D vtx1, Solbetec.Geometry.Vertex3D vtx2)
        {
            double denominator = Vector.Distance((Solbetec.Geometry.Vertex)vtx1, (Solbetec.Geometry.Vertex)vtx2);

            if (denominator == 0.0)
            {
                throw new System.DivideByZeroException("Solbetec.Math.Slope");
            }

            return (vtx2.Z - vtx1.Z) / denominator;
        }

        /// <summary>
        /// Counterclockwise rotation by angle in radians: (1,0) rotated by π/2 becomes about (0,1).
        /// </summary>
        static public Solbetec.Geometry.Vertex Rotate(Solbetec.Geometry.Vertex vtx, double angle)
        {
            return (new Solbetec.Geometry.Vertex((vtx.X * System.Math.Cos(angle) - vtx.Y * System.Math.Sin(angle)), (vtx.X * System.Math.Sin(angle) + vtx.Y * System.Math.Cos(angle))));
        }
    }
}
