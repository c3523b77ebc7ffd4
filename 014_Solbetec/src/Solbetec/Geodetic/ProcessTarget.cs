/*
 * Turns transverse Mercator grid coordinates back into latitude and longitude, and measures
 * distance and azimuth either in the plane or on the ellipsoid. The constructor fixes the grid
 * parameters. e() tells whether a() can be used, since a() divides by the scale factor. Every
 * ellipsoid quantity in both methods is derived from the two constants.
 */
using System;
using Solbetec.Geometry;

namespace Solbetec.Geodetic
{
    using Math = System.Math;

    /// <summary>
    /// The coordinate system that chain lengths are measured in: a transverse Mercator grid on the
    /// WGS84 ellipsoid (central meridian, scale factor and false origin). a() takes grid points to
    /// geographic ones, c() measures between geographic points along the ellipsoid.
    /// </summary>
    public class ProcessTarget
    {
        private const double SemiMajorAxis = 6378137.0;
        private const double Flattening = 1.0 / 298.257223563;

        private readonly double centralMeridian;
        private readonly double scaleFactor;
        private readonly double falseEasting;
        private readonly double falseNorthing;

        public ProcessTarget(double centralMeridian, double scaleFactor, double falseEasting, double falseNorthing)
        {
            this.centralMeridian = centralMeridian;
            this.scaleFactor = scaleFactor;
            this.falseEasting = falseEasting;
            this.falseNorthing = falseNorthing;
        }

        /// <summary>True when the grid is defined (a positive scale factor).</summary>
        public bool e()
        {
            return this.scaleFactor > 0.0;
        }

        /// <summary>
        /// With fromGrid, the grid point (easting, northing, height) as (longitude, latitude,
        /// height) in degrees; otherwise the point as it is.
        /// </summary>
        public Vertex3D a(Vertex3D point, bool fromGrid)
        {
            if (!fromGrid)
            {
                return point;
            }
            // e2 is the first eccentricity squared (about 0.0066944) and ep2 the second (about
            // 0.0067395). e1 (about 0.0016792) drives the series that turns the rectifying
            // latitude into the footpoint latitude.
            double e2 = Flattening * (2.0 - Flattening);
            double ep2 = e2 / (1.0 - e2);
            double e1 = (1.0 - Math.Sqrt(1.0 - e2)) / (1.0 + Math.Sqrt(1.0 - e2));
            // mu is the northing, with the false northing removed and the scale factor divided
            // out, taken as a meridian arc angle. A point at the false northing gives mu = 0, so
            // phi1 = 0.
            double mu = (point.Y - this.falseNorthing) / this.scaleFactor
                / (SemiMajorAxis * (1.0 - e2 / 4.0 - 3.0 * e2 * e2 / 64.0 - 5.0 * e2 * e2 * e2 / 256.0));
            double phi1 = mu + (1.5 * e1 - 27.0 / 32.0 * Math.Pow(e1, 3)) * Math.Sin(2.0 * mu)
                + (21.0 / 16.0 * e1 * e1 - 55.0 / 32.0 * Math.Pow(e1, 4)) * Math.Sin(4.0 * mu)
                + 151.0 / 96.0 * Math.Pow(e1, 3) * Math.Sin(6.0 * mu) + 1097.0 / 512.0 * Math.Pow(e1, 4) * Math.Sin(8.0 * mu);
            double sin = Math.Sin(phi1), cos = Math.Cos(phi1), tan = Math.Tan(phi1);
            double c1 = ep2 * cos * cos, t1 = tan * tan;
            double n1 = SemiMajorAxis / Math.Sqrt(1.0 - e2 * sin * sin);
            double r1 = SemiMajorAxis * (1.0 - e2) / Math.Pow(1.0 - e2 * sin * sin, 1.5);
            // d is the offset from the central meridian over the radius of curvature n1. At
            // easting equal to the false easting, d = 0, so the longitude is exactly the central
            // meridian and the latitude is phi1.
            double d = (point.X - this.falseEasting) / (n1 * this.scaleFactor);
            double latitude = phi1 - n1 * tan / r1 * (d * d / 2.0
                - (5.0 + 3.0 * t1 + 10.0 * c1 - 4.0 * c1 * c1 - 9.0 * ep2) * Math.Pow(d, 4) / 24.0
                + (61.0 + 90.0 * t1 + 298.0 * c1 + 45.0 * t1 * t1 - 252.0 * ep2 - 3.0 * c1 * c1) * Math.Pow(d, 6) / 720.0);
            double longitude = (d - (1.0 + 2.0 * t1 + c1) * Math.Pow(d, 3) / 6.0
                + (5.0 - 2.0 * c1 + 28.0 * t1 - 3.0 * c1 * c1 + 8.0 * ep2 + 24.0 * t1 * t1) * Math.Pow(d, 5) / 120.0) / cos;
            // centralMeridian is added after the radian-to-degree conversion, so it must be given
            // in degrees. Height passes through unchanged.
            return new Vertex3D(this.centralMeridian + longitude * 180.0 / Math.PI, latitude * 180.0 / Math.PI, point.Z);
        }

        /// <summary>
        /// From the first point to the second: X the distance in metres and Y the azimuth in
        /// degrees, along the ellipsoid between geographic points (Vincenty) or in the plane.
        /// </summary>
        public Vertex c(Vertex3D from, Vertex3D to, bool geographic)
        {
            if (!geographic)
            {
                double dx = to.X - from.X, dy = to.Y - from.Y;
                // Atan2(dx, dy) measures clockwise from +Y. Adding 360 and taking the remainder
                // maps the result into [0, 360). For example, dx = 3 and dy = 4 give 5 and about
                // 36.87, while dx = -1 and dy = 0 give 1 and 270.
                return new Vertex(Math.Sqrt(dx * dx + dy * dy), (Math.Atan2(dx, dy) * 180.0 / Math.PI + 360.0) % 360.0);
            }
            // b is the semi-minor axis, about 6356752.314 m. u1 and u2 are reduced latitudes, and
            // l is the longitude difference in radians.
            double b = SemiMajorAxis * (1.0 - Flattening);
            double u1 = Math.Atan((1.0 - Flattening) * Math.Tan(from.Y * Math.PI / 180.0));
            double u2 = Math.Atan((1.0 - Flattening) * Math.Tan(to.Y * Math.PI / 180.0));
            double l = (to.X - from.X) * Math.PI / 180.0;
            double lambda = l, previous, sinSigma, cosSigma, sigma, cos2Alpha, cos2SigmaM;
            int iterations = 0;
            do
            {
                double sinLambda = Math.Sin(lambda), cosLambda = Math.Cos(lambda);
                sinSigma = Math.Sqrt(Math.Pow(Math.Cos(u2) * sinLambda, 2)
                    + Math.Pow(Math.Cos(u1) * Math.Sin(u2) - Math.Sin(u1) * Math.Cos(u2) * cosLambda, 2));
                // Coincident points give sinSigma = 0. Returning zero distance and azimuth here
                // avoids dividing by it below.
                if (sinSigma == 0.0)
                {
                    return new Vertex(0.0, 0.0);
                }
                cosSigma = Math.Sin(u1) * Math.Sin(u2) + Math.Cos(u1) * Math.Cos(u2) * cosLambda;
                sigma = Math.Atan2(sinSigma, cosSigma);
                double sinAlpha = Math.Cos(u1) * Math.Cos(u2) * sinLambda / sinSigma;
                cos2Alpha = 1.0 - sinAlpha * sinAlpha;
                // cos2Alpha is 0 for a line along the equator. Setting cos2SigmaM to 0 there
                // avoids a division by zero.
                cos2SigmaM = cos2Alpha == 0.0 ? 0.0 : cosSigma - 2.0 * Math.Sin(u1) * Math.Sin(u2) / cos2Alpha;
                double cc = Flattening / 16.0 * cos2Alpha * (4.0 + Flattening * (4.0 - 3.0 * cos2Alpha));
                previous = lambda;
                lambda = l + (1.0 - cc) * Flattening * sinAlpha
                    * (sigma + cc * sinSigma * (cos2SigmaM + cc * cosSigma * (-1.0 + 2.0 * cos2SigmaM * cos2SigmaM)));
            }
            while (Math.Abs(lambda - previous) > 1e-12 && ++iterations < 200);
            // uu is the ellipsoid's second eccentricity squared, scaled by cos2Alpha. aa and bb
            // are series in uu that correct sigma for the flattening.
            double uu = cos2Alpha * (SemiMajorAxis * SemiMajorAxis - b * b) / (b * b);
            double aa = 1.0 + uu / 16384.0 * (4096.0 + uu * (-768.0 + uu * (320.0 - 175.0 * uu)));
            double bb = uu / 1024.0 * (256.0 + uu * (-128.0 + uu * (74.0 - 47.0 * uu)));
            double deltaSigma = bb * sinSigma * (cos2SigmaM + bb / 4.0 * (cosSigma * (-1.0 + 2.0 * cos2SigmaM * cos2SigmaM)
                - bb / 6.0 * cos2SigmaM * (-3.0 + 4.0 * sinSigma * sinSigma) * (-3.0 + 4.0 * cos2SigmaM * cos2SigmaM)));
            // This is the forward azimuth at the from point, using the converged lambda.
            double azimuth = Math.Atan2(Math.Cos(u2) * Math.Sin(lambda),
                Math.Cos(u1) * Math.Sin(u2) - Math.Sin(u1) * Math.Cos(u2) * Math.Cos(lambda));
            return new Vertex(b * aa * (sigma - deltaSigma), (azimuth * 180.0 / Math.PI + 360.0) % 360.0);
        }
    }
}
