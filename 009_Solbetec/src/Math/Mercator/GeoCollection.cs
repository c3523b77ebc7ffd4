/*
 * Buckets items by their pixel on the zoom-0 Mercator projection, a 512 by 512 grid, so area and
 * nearest-item queries scan only the cells inside a box. Add converts a position to a pixel,
 * creates the grid row and the cell list on first use, and records each new cell once in a bin
 * list that shares the cell's List. A flat list keeps every accepted item in insertion order for
 * GetAll, Find and Count. GeoBinInfo reports a bin's count and its tile rectangle at a given zoom.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Solbetec.Math.Mercator
{
    public struct GeoBinInfo : IComparable<GeoBinInfo>
    {
		public Point Pos;
        public int Count;

        public GeoBinInfo(Point pos, int count)
        {
			Pos = pos;
            Count = count;
        }

        /// <summary>
        /// Maps a zoom-0 pixel to tiles at the given zoom. At zoom 9 NoTiles is 1024, so the
        /// fraction is 2 and pixel (3,5) covers tiles 6..7 by 10..11. At zoom 0 the fraction is
        /// 1/256, so pixel 300 floors to tile 1 and the size is clamped to 1. Only zooms 0 to 17
        /// exist in Projections.
        /// </summary>
        public Rectangle GetExtents(int zoom)
        {
			Mercator proj = Mercators.Projections[zoom];
        	double fraction = proj.NoTiles / 512d;
        	int x = (int)System.Math.Floor(Pos.X * fraction);
        	int y = (int)System.Math.Floor(Pos.Y * fraction);
        	return new Rectangle(x, y, (int)System.Math.Max(1, fraction), (int)System.Math.Max(1, fraction));
        }

        /// <summary>
        /// Compares by item count only, so Array.Sort in GetGeoBinInfos orders bins by ascending
        /// count.
        /// </summary>
        public int CompareTo(GeoBinInfo other)
        {
            return Count.CompareTo(other.Count); 
        }
    }

	public class GeoCollection<T>
	{
		public class GeoItem
		{
			public LonLat Pos;
			public T Item;

			public GeoItem()
			{}

			public GeoItem(LonLat pos, T item)
			{
				Pos = pos;
				Item = item;
			}
		}

		public struct GeoBin
		{
			public Point Position;
			public List<GeoItem> Items;

			public GeoBin(Point pos, List<GeoItem> items)
			{
				Position = pos;
				Items = items;
			}
		}

		private int _size;
		private List<GeoItem>[][] _grid;
		private Mercator _proj = Mercators.Projections[0];
		private List<GeoBin> _list = new List<GeoBin>();
		private List<T> _all = new List<T>();
		private DateTime _updateTime = DateTime.MinValue;

		public GeoCollection()
		{
			// Projection zero has 2 tiles of 256 pixels, so the grid is 512 pixels square.
			_size = _proj.NoTiles * Mercator.TileSize;
			Clear();
		}

		public void Clear()
		{
			_all.Clear();
			_list.Clear();
			_grid = new List<GeoItem>[_size][];
		}

		public void Add(LonLat pos, T item)
		{
			Point p = _proj.LatLonToPixel(pos);
			// Positions outside the grid are dropped silently and are not counted in Count or
			// GetAll.
			if(p.X < 0 || p.Y < 0 || p.X >= _size || p.Y >= _size)
				return;

			if(_grid[p.Y] == null)
				_grid[p.Y] = new List<GeoItem>[_size];

			if (_grid[p.Y][p.X] == null)
			{
				_grid[p.Y][p.X] = new List<GeoItem>();
				// The bin holds the same List instance as the grid cell, so later Adds to this
				// cell also raise the bin's count.
				_list.Add(new GeoBin(p, _grid[p.Y][p.X]));
			}

			_grid[p.Y][p.X].Add(new GeoItem(pos, item));
			_all.Add(item);
		}

		public T[] GetAll()
		{
			return _all.ToArray();
		}

		public GeoItem GetNearest(LonLat pos, double searchWidth, double searchHeight)
		{
			double distance;
			return GetNearest(pos, searchWidth, searchHeight, out distance);
		}

		public GeoItem GetNearest(LonLat pos, double searchWidth, double searchHeight, out double distance)
		{
			// ll lies west and north of pos and rt lies east and south, so in pixel space, where Y
			// grows southward, llp is the top-left cell and rtp the bottom-right one.
			LonLat ll = new LonLat(pos.lon - searchWidth / 2, pos.lat + searchHeight / 2);
			LonLat rt = new LonLat(pos.lon + searchWidth / 2, pos.lat - searchHeight / 2);
			Point llp = _proj.LatLonToPixel(ll);
			Point rtp = _proj.LatLonToPixel(rt);
			GeoItem geoItem = null;
			double minDist = Double.MaxValue;

			for (int y = llp.Y; y <= rtp.Y; y++)
			{
				for (int x = llp.X; x <= rtp.X; x++)
				{
					var list = _grid[y] == null ? null : _grid[y][x];
					if (list == null)
						continue;

					foreach (GeoItem item in list)
					{
						double d = Gonio.CalcRangeGC(pos.lat, pos.lon, item.Pos.lat, item.Pos.lon);
						if (d < minDist)
						{
							geoItem = item;
							minDist = d;
						}
	                }
                }
            }
			// If no item lies in the box, the method returns null and distance stays
			// Double.MaxValue.
			distance = minDist;
            return geoItem;
		}

		public T[] GetArea(LonLat leftTop, LonLat rightBottom)
		{
			var leftTopPixel = _proj.LatLonToPixel(leftTop);
			var rightBottomPixel = _proj.LatLonToPixel(rightBottom);

			// Clamping to 0.._size-1 keeps the scan inside the grid when the box reaches past the
			// map edge.
			leftTopPixel.X = System.Math.Max(0, leftTopPixel.X);
			rightBottomPixel.X = System.Math.Min(rightBottomPixel.X, _size - 1);
			leftTopPixel.Y = System.Math.Max(0, leftTopPixel.Y);
			rightBottomPixel.Y = System.Math.Min(rightBottomPixel.Y, _size - 1);

			List<T> list = new List<T>();
			for (int y = leftTopPixel.Y; y <= rightBottomPixel.Y; y++)
			{
				for (int x = leftTopPixel.X; x <= rightBottomPixel.X; x++)
				{
					var items = _grid[y] == null ? null : _grid[y][x];
					if (items == null)
						continue;

					foreach (var item in items)
					{
						// Pixels are rounded, so a cell can hold points just outside the box, and
						// this exact test drops them. leftTop must lie north-west of rightBottom,
						// or no item passes.
						if(item.Pos.lat < rightBottom.lat || item.Pos.lat > leftTop.lat || item.Pos.lon < leftTop.lon || item.Pos.lon > rightBottom.lon)
							continue;
						list.Add(item.Item);
					}
				}
			}
			return list.ToArray();
		}

		public GeoBinInfo[] GetGeoBinInfos()
		{
		    GeoBinInfo[] results = new GeoBinInfo[_list.Count];
			for (int i = 0; i < results.Length; i++)
			{
				results[i] = new GeoBinInfo(_list[i].Position, _list[i].Items.Count);
			}
			Array.Sort(results);

			return results;
		}

		public bool IsCovered(LonLat leftTop, LonLat rightBottom)
		{
			var leftTopPixel = _proj.LatLonToPixel(leftTop);
			var rightBottomPixel = _proj.LatLonToPixel(rightBottom);

			leftTopPixel.X = System.Math.Max(0, leftTopPixel.X);
			leftTopPixel.Y = System.Math.Max(0, leftTopPixel.Y);
			rightBottomPixel.X = System.Math.Min(_size - 1, rightBottomPixel.X);
			rightBottomPixel.Y = System.Math.Min(_size - 1, rightBottomPixel.Y);
			for (int y = leftTopPixel.Y; y <= rightBottomPixel.Y; y++)
			{
				for (int x = leftTopPixel.X; x <= rightBottomPixel.X; x++)
				{
					// Returns true as soon as any cell in the clamped box has a list. Only Add
					// creates lists, so this means an item was added there since the last Clear.
					if (_grid[y] != null && _grid[y][x] != null)
						return true;
                }
            }
            return false;
		}

		public T Find(Predicate<T> match)
		{
			return _all.Find(match);
		}

		public int Count
		{
			get { return _all.Count; }
		}

		public DateTime UpdateTime
		{
			// This value is only stored; no method here sets it.
			get { return _updateTime; }
			set { _updateTime = value; }
		}
	}
}
