/*
 * Converts between latitude/longitude in degrees, spherical Mercator meters, pixels and tiles
 * whose Y counts up from the south, and quadtree strings. The forward path goes LatLonToMeters,
 * MetersToPixels, PixelsToTile, then QuadTree, and QuadTreeToLatLon reverses it through TileBounds
 * and MetersToLatLon. All members are static and hold no state.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Solbetec.Math.Mercator
{
	public class Tile
	{
		public Tile()
		{
		}

		public Tile(int x, int y)
		{
			X = x;
			Y = y;
		}

		public int X { get; set; }
		public int Y { get; set; }
	}

	public class GlobalMercator
	{
		private const int TileSize = 256;
		private const int EarthRadius = 6378137;
		private const double InitialResolution = 156543.03392804097; // 2 * Math.PI * EarthRadius / TileSize;
		private const double OriginShift = System.Math.PI * EarthRadius;
		
		public static DPoint LatLonToMeters(double lat, double lon)
		{
			DPoint m = new DPoint();
			m.X = lon * OriginShift / 180;
			// Example: lat 0 gives tan(π/4) = 1 and log 0, so Y is 0. lon 180 gives X =
			// OriginShift, the east edge.
			m.Y = System.Math.Log(System.Math.Tan((90 + lat) * System.Math.PI / 360)) / (System.Math.PI / 180);
			m.Y = m.Y * OriginShift / 180;
			return m;
		}

		public static DPoint MetersToLatLon(DPoint m)
		{
			DPoint latlon = new DPoint();
			latlon.X = (m.X / OriginShift) * 180;
			latlon.Y = (m.Y / OriginShift) * 180;
			// Inverse of LatLonToMeters: the result's X is longitude and its Y is latitude.
			latlon.Y = 180/System.Math.PI * (2 * System.Math.Atan(System.Math.Exp(latlon.Y * System.Math.PI/180)) - System.Math.PI / 2);
			return latlon;
		}

		public static DPoint PixelsToMeters(Point p, int zoom)
		{
			var resolution = Resolution(zoom);
			// Pixel 0 maps to -OriginShift, so pixels grow east and north from the south-west
			// corner.
			return new DPoint
				{
					X = p.X * resolution - OriginShift,
					Y = p.Y * resolution - OriginShift
				};
		}

		public static DPoint MetersToPixels(DPoint m, int zoom)
		{
			var resolution = Resolution(zoom);
			return new DPoint
			{
				X = (m.X + OriginShift) / resolution,
				Y = (m.Y + OriginShift) / resolution
			};
		}

		public static Tile PixelsToTile(DPoint p)
		{
			// Exact multiples of 256 fall in the lower tile: pixel 256 gives tile 0, and 256.5
			// gives tile 1.
			return new Tile
				{
					X = (int)System.Math.Ceiling(p.X/TileSize) - 1,
					Y = (int)System.Math.Ceiling(p.Y/TileSize) - 1
				};
		}

		public static Point PixelsToRaster(Point p, int zoom)
		{
			var mapSize = (TileSize << zoom);
			// Flips Y against the map height 256<<zoom. At zoom 1, Y 100 becomes 412.
			return new Point(p.X, mapSize - p.Y);
		}

		public static Tile MetersToTile(DPoint m, int zoom)
		{
			var p = MetersToPixels(m, zoom);
			return PixelsToTile(p);
		}

		public static double Resolution(int zoom)
		{
			return InitialResolution/System.Math.Pow(2, zoom);
		}

		public static double ZoomForPixelSize(double pixelSize)
		{
			for (int i = 0; i < 30; i++)
			{
				// Picks the zoom just before the first one whose resolution is finer than
				// pixelSize. For example, 100000 is not above zoom 0's 156543 but is above zoom
				// 1's 78271.5, so the result is 0. Throws when zoom 29 is still not finer.
				if (pixelSize > Resolution(i))
					return i != 0 ? i - 1 : 0;
			}
			throw new InvalidOperationException();
		}

		public static Tile ToGoogleTile(Tile t, int zoom)
		{
			// Flips Y between bottom-origin and top-origin numbering. The flip is its own inverse,
			// and ToTmsTile applies the same formula.
			return new Tile(t.X, (int)System.Math.Pow(2, zoom) - 1 - t.Y);
		}

		public static Tile ToTmsTile(Tile t, int zoom)
		{
			return new Tile(t.X, (int)System.Math.Pow(2, zoom) - 1 - t.Y);
		}

		public static string QuadTree(int tx, int ty, int zoom)
		{
			var quadTree = "";
			// Digits count rows from the top, so ty is flipped first. Each level, from the highest
			// bit down, appends the X bit plus twice the Y bit. For example, zoom 1 with tile
			// (1,0) flips to y 1 and gives "3".
			ty = (1 << zoom) - 1 - ty;
			for (var i = zoom; i >= 1; i--)
			{
				var digit = 0;
				var mask = 1 << (i - 1);
				if ((tx & mask) != 0)
					digit += 1;
				if ((ty & mask) != 0)
					digit += 2;
				quadTree += digit;
			}
			return quadTree;
		}

		public static Tile QuadTreeToTile(string quadtree, int zoom)
		{
			var tx = 0;
			var ty = 0;
			for (var i = zoom; i >= 1; i--)
			{
				var digit = quadtree[(zoom-i)];
				var mask = 1 << (i - 1);
				// Subtracting 48 turns the characters '0' to '3' into digit values. The string
				// needs at least zoom characters.
				var value = digit - 48;
				if ((value & 0x01) != 0)
					tx += mask;
				if ((value & 0x02) != 0)
					ty += mask;
			}

			ty = (1 << zoom) - 1 - ty;
			return new Tile(tx, ty);
		}

		public static string LatLonToQuadTree(Point latLon, int zoom)
		{
			// latLon holds longitude in X and latitude in Y, in whole degrees because Point is
			// integer.
			DPoint m = LatLonToMeters(latLon.Y, latLon.X);
			Tile tile = MetersToTile(m, zoom);
			return QuadTree(tile.X, tile.Y, zoom);
		}

		public static RectangleF TileBounds(Tile t, int zoom)
		{
			var min = PixelsToMeters(new Point(t.X * TileSize, t.Y * TileSize), zoom);
			var max = PixelsToMeters(new Point((t.X + 1) * TileSize, (t.Y + 1) * TileSize), zoom);
			var pmin = new PointF((float)min.X, (float)min.Y);
			var pmax = new PointF((float)max.X, (float)max.Y);
			return RectangleF.FromLTRB(pmin.X, pmin.Y, pmax.X, pmax.Y);
		}

		public static RectangleF TileLatLonBounds(Tile t, int zoom)
		{
			var bounds = TileBounds(t, zoom);
			var min = MetersToLatLon(new DPoint(bounds.Left, bounds.Top));
			var max = MetersToLatLon(new DPoint(bounds.Right, bounds.Bottom));
			PointF pmin = new PointF((float)min.X, (float)min.Y);
			PointF pmax = new PointF((float)max.X, (float)max.Y);
			return RectangleF.FromLTRB(pmin.X, pmin.Y, pmax.X, pmax.Y);
		}

		public static RectangleF QuadTreeToLatLon(string quadtree)
		{
			var zoom = quadtree.Length;
			Tile t = QuadTreeToTile(quadtree, zoom);
			return TileLatLonBounds(t, zoom);
		}

		public static List<string> GetQuadTreeList(int zoom, Point latLonMin, Point latLonMax)
		{
			// Returns null when max lies south or west of min. Otherwise it lists every tile in
			// the inclusive range, row by row from the south.
			if (latLonMax.Y < latLonMin.Y || latLonMax.X < latLonMin.X)
				return null;

			var min = LatLonToMeters(latLonMin.Y, latLonMin.X);
			var minTile = MetersToTile(min, zoom);
			var max = LatLonToMeters(latLonMax.Y, latLonMax.X);
			var maxTile = MetersToTile(max, zoom);
			var minTileY = minTile.Y;
			var minTileX = minTile.X;
			var maxTileY = maxTile.Y;
			var maxTileX = maxTile.X;

			List<string> list = new List<string>();

			for (int ty = minTileY; ty <= maxTileY; ty++)
			{
				for (int tx = minTileX; tx <= maxTileX; tx++)
				{
					string quadtree = QuadTree(tx, ty, zoom);
					list.Add(quadtree);
				}
			}

			return list;
		}
	}
}
