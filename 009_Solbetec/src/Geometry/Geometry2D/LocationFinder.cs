/*
 * Spatial index that answers which stored items cover a point. The area from minX..maxX by
 * minY..maxY is cut into a grid of stepX by stepY cells stored row-major in one array. Insert adds
 * an item to every cell its rectangle overlaps, and Search checks only the items in the point's
 * cell against their exact bounds.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Solbetec.Geometry.Geometry2D
{
    public class LocationFinder<T>
    {
        protected double _minX;
        protected double _minY;
        protected double _stepX;
        protected double _stepY;
        protected int _rowLength;
        protected int _rowCount;

        protected List<PositionedData<T>>[] _data;

        public LocationFinder(double minX, double maxX, double minY, double maxY, double stepSizeX = 1.0, double stepSizeY = 1.0)
        {
            _minX = minX;
            _minY = minY;
            _stepX = stepSizeX;
            _stepY = stepSizeY;

            // Ceiling rounds a partial cell up: a width of 10.5 with step 1 gives 11 columns.
            _rowLength = (int)System.Math.Ceiling((maxX - minX) / stepSizeX);
            _rowCount = (int)System.Math.Ceiling((maxY - minY) / stepSizeY);

            // Cells stay null until something is inserted into them.
            _data = new List<PositionedData<T>>[_rowLength * _rowCount];
        }

        public void Insert(T data, RectangleDouble bounds)
        {
            // Bottom and Top are passed as the low and high y, so bounds are expected with Bottom
            // below Top; parts outside the grid are dropped.
            foreach(var index in GetIndices(bounds.Left, bounds.Right, bounds.Bottom, bounds.Top))
            {
                if (_data[index] == null)
                {
                    _data[index] = new List<PositionedData<T>> {
                        new PositionedData<T>(data, bounds)
                    };
                    continue;
                }
                _data[index].Add(new PositionedData<T>(data, bounds));
            }
        }

        public void Remove(T data)
        {
            // ToList materialises the bounds first, because FindBounds reads the same cell lists
            // that the removal changes.
            foreach(var bounds in FindBounds(data).ToList())
            {
                Remove(data, bounds);
            }
        }

        public void Remove(T data, RectangleDouble bounds)
        {
            foreach (var index in GetIndices(bounds.Left, bounds.Right, bounds.Bottom, bounds.Top))
            {
                if (_data[index] == null) continue;
                // Only entries whose data and both corners match are removed, so the same item
                // inserted with other bounds stays.
                _data[index].RemoveAll(pd => pd.EqualData(data, bounds));
            }
        }

        public IEnumerable<RectangleDouble> FindBounds(T data)
        {
            // Scans every cell, since an item's cells are known only through its bounds.
            return _data.Where(d => d != null && d.Count > 0).SelectMany(d => d.Where(d2 => d2.EqualData(data)))
                .Distinct().Select(d => d.Bounds);
        }

        protected class PositionedData<T2>
        {
            public T2 Data { get; private set; }
            public RectangleDouble Bounds { get; private set; }

            public PositionedData(T2 data, RectangleDouble bounds)
            {
                this.Data = data;
                this.Bounds = bounds;
            }
            
            public bool CheckPosition(double x, double y)
            {
                return this.Bounds.Contains(new Vertex(x, y));
            }

            public bool EqualData(T2 data, RectangleDouble bounds)
            {
                return (this.Bounds.TopLeft == bounds.TopLeft && this.Bounds.BottomRight == bounds.BottomRight && EqualData(data));
            }

            public bool EqualData(T2 data)
            {
                return System.Collections.Generic.EqualityComparer<T2>.Default.Equals(this.Data, data);
            }
        }

        public IEnumerable<T> Search(double x, double y)
        {
            var index = GetIndex(x, y);
            // Points outside the grid return no items.
            if (index < 0) yield break;
            if (_data[index] != null)
            {
                foreach (var posData in _data[index])
                {
                    // Cell membership alone is not enough, since a rectangle only partly covering
                    // the cell is also listed there.
                    if (!posData.CheckPosition(x, y)) continue;
                    yield return posData.Data;
                }
            }
        }

        private int GetIndex(double x, double y)
        {
            // Example with minX 0, step 1 and 10 columns: x = 3.7 gives column 3, and with y in
            // row 2 the index is 2 * 10 + 3 = 23. A point at x = 10, when the width is exactly ten
            // steps, gives column 10 and falls outside.
            int i = (int)System.Math.Floor((x - _minX) / _stepX);
            if (i >= _rowLength || i < 0) return -1;
            int j = (int)System.Math.Floor((y - _minY) / _stepY);
            if (j >= _rowCount || j < 0) return -1;
            int ret = j * _rowLength + i;
            return ret;
        }

        private IEnumerable<int> GetIndices(double minX, double maxX, double minY, double maxY)
        {
            int Xstart = (int)System.Math.Floor((minX - _minX) / _stepX);
            int Xend = (int)System.Math.Floor((maxX - _minX) / _stepX);
            int Ystart = (int)System.Math.Floor((minY - _minY) / _stepY);
            int Yend = (int)System.Math.Floor((maxY - _minY) / _stepY);

            for (int i = Xstart; i <= Xend; i++)
            {
                for (int j = Ystart; j <= Yend; j++)
                {
                    if (i < 0 || i >= _rowLength || j < 0 || j >= _rowCount) continue;
                    int index = j * _rowLength + i;
                    yield return index;
                }
            }
        }
    }

}
