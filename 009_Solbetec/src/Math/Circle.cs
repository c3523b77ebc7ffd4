/*
 * Static helpers for a circle given by centre and radius, with angles in degrees measured from +X
 * toward +Y.
 */
using Solbetec.Geometry;

namespace Solbetec.Math
{
    public class Circle
    {
        private Circle()
        {
        }

        public static double EnclosedArea(double radius)
        {
            return System.Math.PI*radius*radius;
        }

        public static double Circumference(double radius)
        {
            return System.Math.PI*2*radius;
        }

        public static Vertex PositionOnCircle(Vertex center, double radius, double angle)
        {
            return new Vertex
            {
                X = center.X + (radius * System.Math.Cos(Conversions.AngleToRadians(angle))),
                Y = center.Y + (radius * System.Math.Sin(Conversions.AngleToRadians(angle))),
            };
        }

        /// <summary>
        /// The tangent is perpendicular to the radius, so its slope is -dx/dy of the radius; it is
        /// undefined where the tangent is vertical, when position.Y equals center.Y.
        /// </summary>
        public static double Slope(Vertex center, Vertex position)
        {
            if ((position.Y - center.Y) == 0.0)
                throw new System.DivideByZeroException("Solbetec.Math.Circle.Slope");
            return (center.X - position.X)/(position.Y - center.Y);
        }

        public static VertexList ToPoints(Vertex center, double radius, int stepSize)
        {
            // Fewer than four steps falls back to 36, one point every 10°. The point at 360° is
            // left out because it would repeat the first.
            if (stepSize < 4)
                stepSize = 36;

            var points = new VertexList();

            for (var angle = 0.0; angle < 360.0; angle += 360.0/stepSize)
            {
                points.Add(PositionOnCircle(center, radius, angle));
            }
            return points;
        }
    }
}
