/*
 * Navigation formulas that take latitudes and longitudes in degrees: great-circle and rhumb-line
 * range and bearing, a short-range distance on the WGS84 ellipsoid, and the position reached from
 * a start point, bearing and distance. Longitude differences are wrapped into -180..180 through
 * Conversions, so routes across the 180° meridian take the short way round. Great-circle and
 * rhumb-line distances come out as 60 times an arc in degrees, that is arc minutes, and
 * PositionFromDistanceBearing takes its distance in the same unit. LeftRight and Hypot are
 * plane-geometry helpers.
 */
using System;

namespace Solbetec.Math
{
    public class Gonio
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public Gonio()
        {
        }

        public static double CalcRangeGC(double latA, double lonA, double latB, double lonB)
        {
            /*                 
               Q formula is defined in Bowditch rule (20081009)
               cos (Q) = sin (latA) * sin ( latB) + cos(latA) * cos(latB) * cos(lonA-lonB)    
               distance = 60 * Q.
             */

            var sinLatA = System.Math.Sin(Conversions.AngleToRadians(latA));
            var sinLatB = System.Math.Sin(Conversions.AngleToRadians(latB));
            var cosLatA = System.Math.Cos(Conversions.AngleToRadians(latA));
            var cosLatB = System.Math.Cos(Conversions.AngleToRadians(latB));

            // Wrapping keeps, for example, lonA 170 and lonB -170 at a difference of 20° rather
            // than -340°.
            var lonDifference = Conversions.Angle180To180(lonB - lonA);

            var cosLonDifference = System.Math.Cos(Conversions.AngleToRadians(lonDifference));
            var cosQ = sinLatA*sinLatB + cosLatA*cosLatB*cosLonDifference;
            // cosQ is clamped to [-1,1] because rounding can push it just outside, and Acos would
            // then return NaN. Example: (0,0) to (0,1) gives Q = 1°, so 60.
            return Conversions.RadiansToAngle(60.0*System.Math.Acos(System.Math.Max(-1.0, System.Math.Min(1.0, cosQ))));
        }


        public static void CalcRangeBearingGC(double latA, double lonA, double latB, double lonB,
            out double distance, out double bearing)
        {
            // Implementation is inspired by http://mathforum.org/library/drmath/view/52302.html

            /*                 
               Q formula is defined in Bowditch rule (20081009)
               cos (Q) = sin (latA) * sin ( latB) + cos(latA) * cos(latB) * cos(lonA-lonB)    
             */

            var sinLatA = System.Math.Sin(Conversions.AngleToRadians(latA));
            var sinLatB = System.Math.Sin(Conversions.AngleToRadians(latB));
            var cosLatA = System.Math.Cos(Conversions.AngleToRadians(latA));
            var cosLatB = System.Math.Cos(Conversions.AngleToRadians(latB));

            var lonDifference = Conversions.Angle180To180(lonB - lonA);

            var cosLonDifference = System.Math.Cos(Conversions.AngleToRadians(lonDifference));

            var tanLatB = System.Math.Tan(Conversions.AngleToRadians(latB));
            var sinLonDifference = System.Math.Sin(Conversions.AngleToRadians(lonDifference));

            var cosc = sinLatA*sinLatB + cosLatA*cosLatB*cosLonDifference;
            distance = Conversions.RadiansToAngle(60.0*System.Math.Acos(System.Math.Max(-1.0, System.Math.Min(1.0, cosc))));

            // Together with sinLonDifference this gives the initial course out of A toward B.
            var cosa = cosLatA*tanLatB - sinLatA*cosLonDifference;

            bearing = System.Math.Atan2(sinLonDifference, cosa);
            if (cosa == 0.0 && lonDifference > 0.0)
                bearing = System.Math.PI/2;
            else if (cosa == 0.0 && lonDifference < 0.0)
                bearing = 3.0*System.Math.PI/2.0;

            // Atan2 returns -180..180 degrees once converted; it is wrapped into 0..360, so -45
            // becomes 315.
            bearing = Conversions.Angle0To360(Conversions.RadiansToAngle(bearing));
        }

        public static double CalcDistanceWGS84(double latA, double lonA, double latB, double lonB, double height)
        {
            var sinlat = System.Math.Sin(Conversions.AngleToRadians(latA));
            // w comes from the WGS84 first eccentricity squared; m is the radius of curvature
            // along the meridian and n the one across it, both in metres.
            var w = System.Math.Sqrt(1.0 - 0.00669438*sinlat*sinlat);
            var m = 6335439.32722994/(w*w*w);
            var n = 6378137.0/w;

            // A flat-earth step: north and east offsets in metres, both evaluated at latA and
            // grown by the height, so it suits short distances.
            var dy = Conversions.AngleToRadians(latB - latA)*(m + height);
            var dx = Conversions.AngleToRadians(Conversions.Angle180To180(lonB - lonA))*(n + height)*System.Math.Cos(Conversions.AngleToRadians(latA));
            return System.Math.Sqrt(dy*dy + dx*dx);
        }

        public static void CalcRangeBearingRL(double dLatA, double dLonA, double dLatB, double dLonB,
            out double dDistance, out double dBearing)
        {
            // dLonB is moved to the same side as dLonA: A at 170 and B at -170 give dLonB = 190.
            dLonB = dLonA + Conversions.Angle180To180(dLonB - dLonA);
            if (dLonA == dLonB)
            {
                dDistance = 60*(dLatB - dLatA);
                // With no change at all the distance is 0 and the bearing is 180.
                if (dDistance > 0.0)
                {
                    dBearing = 0;
                }
                else
                {
                    dDistance = dDistance*(-1);
                    dBearing = 180;
                }
            }
            else
            {
                if (dLatA == dLatB)
                {
                    // Along a parallel, the distance is the longitude difference shortened by
                    // cos(latitude).
                    dDistance = 60*(dLonB - dLonA)*System.Math.Cos(Conversions.AngleToRadians(dLatA));
                    if (dDistance > 0.0)
                    {
                        dBearing = 90;
                    }
                    else
                    {
                        dDistance = dDistance*(-1);
                        dBearing = 270;
                    }
                }
                else
                {
                    double nDLatAB;
                    // The Mercator-stretched latitude difference stands in for the plain one, so
                    // the rhumb line is a straight line in that projection.
                    CalcEnlargedLatDifference(dLatA, dLatB, out nDLatAB);

                    var bearingInRad = System.Math.Atan2(Conversions.AngleToRadians(dLonB - dLonA),
                        Conversions.AngleToRadians(nDLatAB));
                    // Unlike the other branches, this bearing is left in -180..180; a course to
                    // the south-west gives -135.
                    dBearing = Conversions.RadiansToAngle(bearingInRad);
                    // Dividing the latitude change by cos(course) gives the path length; both
                    // always have the same sign, so the result is positive.
                    dDistance = 60*(dLatB - dLatA)/System.Math.Cos(bearingInRad);
                }
            }
        }

        public static void CalcEnlargedLatDifference(double dLatA, double dLatB, out double dEnlargedLatAB)
        {
            var tanLatA = System.Math.Tan(System.Math.PI/4 + Conversions.AngleToRadians(dLatA/2));
            var tanLatB = System.Math.Tan(System.Math.PI/4 + Conversions.AngleToRadians(dLatB/2));
            // ln(tan(45° + lat/2)) is 0 at the equator; the difference is returned in degrees.
            dEnlargedLatAB = Conversions.RadiansToAngle(System.Math.Log(tanLatB/tanLatA));
        }

        public static void PositionFromDistanceBearing(double lat, double lon, double bearing, double distance,
            out double resLat, out double resLon)
        {
            lat = Conversions.AngleToRadians(lat);
            lon = Conversions.AngleToRadians(lon);
            bearing = Conversions.AngleToRadians(bearing);
            // Arc minutes become degrees and then radians, so 60 becomes 1°.
            distance = Conversions.AngleToRadians(distance/60);

            // a is the colatitude of the start; c from the spherical law of cosines is the
            // colatitude of the destination.
            var a = System.Math.PI/2 - lat;
            var c = System.Math.Acos(System.Math.Cos(a)*
                                     System.Math.Cos(distance)
                                     +
                                     System.Math.Sin(a)*
                                     System.Math.Sin(distance)
                                     *System.Math.Cos(bearing));
            // b is the change in longitude. Example: from (0,0) with bearing 90 and distance 60, c
            // = 90° and b = 1°, so the result is (0,1).
            var b = System.Math.Atan2(System.Math.Sin(distance)*System.Math.Sin(bearing)*System.Math.Sin(a),
                                      System.Math.Cos(distance) - System.Math.Cos(a)*System.Math.Cos(c));

            resLon = Conversions.Angle180To180(Conversions.RadiansToAngle(lon + b));
            resLat = Conversions.RadiansToAngle(System.Math.PI/2 - c);
        }

        // Returns -1 when point (x,y) is to the left of the line through (x1,y1) and (x2,y2)
        // Returns 1 when point (x,y) is to the right of that line
        // Returns 0 when point (x,y) is on that line
        public static int LeftRight(double x1, double y1, double x2, double y2, double x, double y)
        {
            // a, b and c are the coefficients of the line ax + by + c = 0, and res is the signed
            // distance of the point from it, scaled by the segment length. Example: for the line
            // (0,0)-(1,0) and the point (0,1), res = -1.
            var a = y2 - y1;
            var b = -(x2 - x1);
            var c = -(a*x1 + b*y1);
            var res = a*x + b*y + c;

            // The tolerance is absolute, not scaled by the segment length.
            const double epsilon = 0.000000001;
            if (res < -epsilon)
                return -1;
            if (res > epsilon)
                return 1;
            return 0;
        }

        public static double Hypot(double x, double y)
        {
            return System.Math.Sqrt(x*x + y*y);
        }
    }
}
