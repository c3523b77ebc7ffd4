/*
 * Projects longitude/latitude onto square pixel grids, one Mercator per zoom, built once by the
 * Mercators static constructor for zooms 0 to 17. Each grid has 2^(zoom+1) tiles of 256 pixels per
 * side, its origin at the centre and Y growing southward. PixelToLatLon and TileToLatLon invert
 * LatLonToPixel and LatLonToTile.
 */
using System;
using System.Drawing;

namespace Solbetec.Math.Mercator
{
    public struct LonLat
    {
        public double lon;
        public double lat;

        public LonLat(double longitude, double latitude)
        {
            lon = longitude; lat = latitude;
        }

    }

    public class Mercators
    {
        public static Mercator[] Projections;

        static Mercators()
        {
            Projections = new Mercator[18];
            for (int i = 0; i < 18; i++)
            {
                Projections[i] = new Mercator(i);
            }
        }
    }

    public class Mercator
    {
        public const int TileSize = 256;
        private const double MaxMLat = 10000800.0;
        private static double _deg2Rad = System.Math.PI / 180;
        private static double _rad2Deg = 180 / System.Math.PI;
        private const double _halfMinute = 0.008333333333333333;
        private int _noTiles;

        private double _radius;
        private int _xOrigin;
        private int _yOrigin;
        public double _pixelsPerM;


        // restrict zoomLevel from 0 to 17

        public Mercator(int zoomLevel)
        {
            // calculate no tiles  and Radius of this Mercator projection
            _noTiles = Convert.ToInt32(System.Math.Pow(2, zoomLevel + 1));
            int nSize = TileSize * _noTiles; // total grid size
            // The radius is chosen so that 360° of longitude spans nSize pixels. At zoom 0 that is
            // 2 tiles, 512 pixels and a radius of about 81.5.
            _radius = nSize / (2 * System.Math.PI); // radius for projection
            _xOrigin = nSize / 2; // origin of grid in pixel coordinates
            _yOrigin = nSize / 2; // origin of grid in pixel coordinates
            _pixelsPerM = nSize / (2 * MaxMLat);
        }

        public int NoTiles
        {
            get { return _noTiles; }
        }

        public Point LatLonToPixel(LonLat lonlat)
        {
            double longitude = (lonlat.lon * _deg2Rad);
            double x = _radius * longitude;		// pixel coordinates relative to central meridian
            double y = _yOrigin; // pixel coordinates relative to the equator

            // At exactly 90° the log would divide by zero, so y keeps _yOrigin and the pixel Y
            // becomes 0, the top edge.
            if (lonlat.lat != 90)
            {
                var latitude = lonlat.lat * _deg2Rad;
                y = _radius / 2 * System.Math.Log((1 + System.Math.Sin(latitude)) / (1 - System.Math.Sin(latitude)));
            }

            // Example at zoom 0: lon 90, lat 0 gives x = 128 and y = 0, so the pixel is (384,256).
            return new Point((int)System.Math.Round(_xOrigin + x), (int)System.Math.Round(_yOrigin - y));
        }

        public Point LatLonToTile(LonLat lonlat)
        {
            Point p = LatLonToPixel(lonlat);
            // Integer division truncates toward zero.
            p.X /= TileSize;
            p.Y /= TileSize;
            return p;
        }

        public LonLat PixelToLatLon(Point pix)
        {
            LonLat lonlat;
            // calculate for the left edge of pixel
            double x = (_xOrigin - pix.X) / _radius * -1;
            lonlat.lon = x * _rad2Deg;
            double y = (_yOrigin - pix.Y) / _radius;

            // Inverse of the Mercator y formula: latitude is π/2 minus twice atan(exp(-y)).
            lonlat.lat = System.Math.PI / 2 - 2 * System.Math.Atan(System.Math.Exp(-1 * y));
            lonlat.lat = lonlat.lat * _rad2Deg;
            return lonlat;
        }

        public LonLat TileToLatLon(Point tile)
        {
            tile.X *= TileSize;
            tile.Y *= TileSize;
            return PixelToLatLon(tile);
        }

        public void Offset(ref Point pos)
        {
            // Replaces pos in place with the origin minus pos.
            pos.X = _xOrigin - pos.X;
            pos.Y = _yOrigin - pos.Y;
        }

        public double PixelsPerM(double latitude)
        {
            Point p1 = LatLonToPixel(new LonLat(0, latitude - _halfMinute));
            Point p2 = LatLonToPixel(new LonLat(0, latitude + _halfMinute));
            // Measures the pixel span of one arc minute of latitude at longitude 0 and divides it
            // by 1852. Both pixels are rounded, so low zooms can give 0.
            return (p1.Y - p2.Y)/1852.0;
        }

        public Point TranslateZoom(int x, int y, int zoom)
        {
            int noTiles = Mercators.Projections[zoom].NoTiles;
            double factor = noTiles/(double)_noTiles;
            // Divides by the ratio of tile counts. Going from zoom 2 (8 tiles) to zoom 0 (2 tiles)
            // gives a factor of 0.25, so x 3 becomes 12; results truncate toward zero.
            return new Point((int) (x/factor), (int) (y/factor));
        }
    }
}
