/*
 * Converts between degrees and radians, wraps angles into 0..360 or -180..180, and changes metres
 * into other length units.
 */
using Solbetec.Geometry;

namespace Solbetec.Math
{
    public static class Conversions
    {
        public static double AngleToRadians(double angle)
        {
            return (angle/180)*System.Math.PI;
        }

        public static Vertex AngleToRadians(Vertex vx)
        {
            return new Vertex(AngleToRadians(vx.X), AngleToRadians(vx.Y));
        }

        public static double RadiansToAngle(double radians)
        {
            return (radians/System.Math.PI)*180;
        }

        public static Vertex RadiansToAngle(Vertex vx)
        {
            return new Vertex(RadiansToAngle(vx.X), RadiansToAngle(vx.Y));
        }

        /// <summary>
        /// Turns a math angle, counter-clockwise from +X, into a bearing clockwise from north: 0
        /// rad gives 90 and π/2 gives 0.
        /// </summary>
        public static double RadiansToBearing(double radians)
        {
            return Angle0To360(90 - RadiansToAngle(radians));
        }

        public static double Angle0To360(double angle)
        {
            // In C#, % keeps the sign of the dividend, so -30 stays -30 and is then lifted to 330;
            // 720 becomes 0.
            angle %= 360;
            return (angle < 0) ? angle + 360 : angle;
        }

        public static double Angle180To180(double angle)
        {
            angle = Angle0To360(angle);
            // The result is in -180 up to but not including 180: 190 gives -170 and 180 gives
            // -180.
            return (angle >= 180) ? angle - 360 : angle;
        }

        public static double MetersToNauticalMiles(double value)
        {
            return value/1852.0;
        }

        public static double MetersToFeet(double value)
        {
            return value/0.304800609601219;
        }
    }
}
