using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;

namespace Solbetec.PixMap
{
    /// <summary>
    /// A very simple Pixel Map implementation. The array of pixels is accessible as an IEnumerable.
    /// In this way, it is very simple to do foreach loops over the pixels contained in the map.
    /// </summary>
    /// <typeparam name="T">The pixel value type.</typeparam>
    public class PixMap<T> : IEnumerable
    {
		/// <summary>
		/// Row-major storage: pixel (column, row) is at index column + width * row.
		/// </summary>
		T[] _items;
		int _width;
		int _height;

		public PixMap(int width, int height)
		{
            _width = width;
            _height = height;
            _items = new T[width * height];
        }

        /// <summary>
        /// Setting Width or Height does not resize _items. Count and the two-index accessor follow
        /// the new values, so width * height must stay within the array.
        /// </summary>
        public int Width
        {
            get { return _width; }
            set { _width = value; }
        }

        public int Height
        {
            get { return _height; }
            set { _height = value; }
        }

        public Rectangle Bounds()
        {
            return new Rectangle(0, 0, Width, Height);
        }

        /// <summary>
        /// Requires T to be double, because each boxed pixel is unboxed to double and any other
        /// type throws InvalidCastException. NaN pixels are skipped, since comparisons with NaN are
        /// false. An empty map returns +infinity and -infinity.
        /// </summary>
        public void Extents(out double minimum, out double maximum)
        {
            minimum = double.PositiveInfinity;
            maximum = double.NegativeInfinity;

            foreach(double val in this)
            {
                if (minimum > val) minimum = val;
                if (maximum < val) maximum = val;
            }
        }

        public int Count
		{
			get { return _width * _height; }
		}

		/// <summary>
		/// Column is not checked against the width, so a column past the edge lands in the next
		/// row. Example: width 4, (1, 2) is index 9.
		/// </summary>
		public T this[int column, int row]
		{
			get { return this[column + _width * row];}
			set { this[column + _width * row] = value;}
		}

		public T this[int index]
		{
			get { return _items[index];}
			set { _items[index] = value;}
		}

        public void Fill(T Value)
        {
            for (int i = 0; i < Count; i++)
            {
                _items[i] = Value;
            }
        }

        public IEnumerator GetEnumerator()
		{
			return new PixMapEnumerator(this);
		}

        /// <summary>
        /// Enumerates the pixel values of a PixMap.
        /// There is no locking of the collection implemented.
        /// </summary>
        public class PixMapEnumerator : IEnumerator
		{
			/// <summary>
			/// The enumerator keeps no snapshot or version, so pixels may be written during a
			/// foreach, and PixMapOperations relies on this. Each value is boxed as object.
			/// </summary>
			PixMap<T> _pixMap;
			int _currentIndex = -1;
                 
            internal PixMapEnumerator(PixMap<T> pixmap)
            {
                _pixMap = pixmap;
            }

			public object Current
			{
				get 
                {
                    // Current throws before the first MoveNext and after the last one.
                    if (_currentIndex < 0 || _currentIndex > _pixMap.Count - 1)
                        throw new InvalidOperationException();
                    return _pixMap[_currentIndex];
                }
			}

			/// <summary>
			/// Move the enumerator forward by one Value.
			/// </summary>
			/// <returns>True if there are more Values in the list, otherwise false.</returns>
			public bool MoveNext()
			{
				_currentIndex++;

				// if we are at the end then return false
				if(_currentIndex > _pixMap.Count - 1)
					return false;
				else
					return true;
			}

			/// <summary>
			/// Reset the enumerator to the begining of the list.
			/// </summary>
			public void Reset()
			{
				// reset the current pointer to the start of the list
				_currentIndex  = -1;
			}
		}
    }

    /// <summary>
    /// Operations change target in place and return false only for rejected input.
    /// </summary>
    public static class PixMapOperations
    {
        /// <summary>
        /// Sets all pixels in <paramref name="target"/> to one and the same <paramref name="value"/>.
        /// </summary>
        /// <param name="target">The pixmap to be changed</param>
        /// <param name="value">The new constant value of all pixels.</param>
        /// <returns>True when the operation succeeds</returns>
        public static bool Set(PixMap<double> target, double value)
        {
            int index = 0;
            // The foreach only counts the pixels; writes go through index, which advances in step.
            foreach (double v in target)
            {
                target[index++] = value;
            }
            return true;
        }

        /// <summary>
        /// Adds one and the same constant <paramref name="value"/> to all pixel values in <paramref name="target"/>.
        /// </summary>
        /// <param name="target">The pixmap to be changed</param>
        /// <param name="value">The constant value to be added.</param>
        /// <returns>True when the operation succeeds</returns>
        public static bool Add(PixMap<double> target, double value)
        {
            int index = 0;
            foreach (double v in target)
            {
                target[index++] += value;
            }
            return true;

        }

        /// <summary>
        /// Adds one and the same constant <paramref name="value"/> to all pixel values in <paramref name="target"/>, but
        /// limits the operation to the <paramref name="area"/> provided.
        /// </summary>
        /// <param name="target">The pixmap to be changed</param>
        /// <param name="value">The constant value to be added.</param>
        /// <param name="area">The area to be changed</param>
        /// <returns>True when the operation succeeds</returns>
        public static bool Add(PixMap<double> target, double value, Rectangle area)
        {
            // Rectangle.IsEmpty is true only when location and size are all zero. A zero-size area
            // elsewhere therefore passes and returns true without changes. The area is not
            // clipped, so parts outside the map throw or wrap into neighbouring rows.
            if (area.IsEmpty) return false;

            int right = area.Location.X + area.Width;
            int bottom = area.Location.Y + area.Height;
            for (int y = area.Location.Y; y < bottom; y++)
            {
                for (int x = area.Location.X; x < right; x++)
                {
                    target[x, y] += value;
                }
            }
            return true;
        }

        /// <summary>
        /// Adds the element-wise pixel values in <paramref name="source"/> tot the pixelvalues of <paramref name="target"/>.
        /// </summary>
        /// <param name="target">The pixmap to be changed</param>
        /// <param name="source">The pixmap to be added.</param>
        /// <returns>True when the operation succeeds</returns>
        public static bool Add(PixMap<double> target, PixMap<double> source)
        {
            // Mismatched sizes return false and leave target unchanged.
            if ((target.Width != source.Width) || (target.Height != source.Height))
                return false;

            int index = 0;
            foreach (double v in target)
            { 
                target[index] += source[index];
                index++;
            }
            return true;
        }

        /// <summary>
        /// Subtracts one and the same constant <paramref name="value"/> from all pixel values in <paramref name="target"/>.
        /// </summary>
        /// <param name="target">The pixmap to be changed</param>
        /// <param name="value">The constant value to be added.</param>
        /// <returns>True when the operation succeeds</returns>
        public static bool Subtract(PixMap<double> target, double value)
        {
            int index = 0;
            foreach (double v in target)
            {
                target[index++] -= value;
            }
            return true;

        }

        /// <summary>
        /// Subtracts the element-wise pixel values in <paramref name="source"/> from the pixelvalues of <paramref name="target"/>.
        /// </summary>
        /// <param name="target">The pixmap to be changed</param>
        /// <param name="source">The pixmap to be subtracted.</param>
        /// <returns>True when the operation succeeds</returns>
        public static bool Subtract(PixMap<double> target, PixMap<double> source)
        {
            if ((target.Width != source.Width) || (target.Height != source.Height))
                return false;

            int index = 0;
            foreach (double v in target)
            {
                target[index] -= source[index];
                index++;
            }
            return true;
        }

        /// <summary>
        /// Adds the element-wise pixel values in <paramref name="source"/> tot the pixelvalues of <paramref name="target"/>,
        /// but limits the operation to the <paramref name="area"/> provided.
        /// </summary>
        /// <param name="target">The pixmap to be changed.</param>
        /// <param name="source">The pixmap to be added.</param>
        /// <param name="area">The area to be changed</param>
        /// <returns>True when the operation succeeds</returns>
        public static bool Add(PixMap<double> target, PixMap<double> source, Rectangle area)
        {
            // Same area rules as the constant Add; source must also cover the area.
            if (area.IsEmpty) return false;

            int right = area.Location.X + area.Width;
            int bottom = area.Location.Y + area.Height;
            for (int y = area.Location.Y; y < bottom; y++)
            {
                for (int x = area.Location.X; x < right; x++)
                {
                    target[x, y] += source[x, y];
                }
            }
            return true;
        }

        /// <summary>
        /// Multiplies all pixel values in <paramref name="target"/> with one and the same constant <paramref name="value"/>.
        /// </summary>
        /// <param name="target">The pixmap to be changed.</param>
        /// <param name="value">The constant value to be multiplied.</param>
        /// <returns>True when the operation succeeds</returns>
        public static bool Multiply(PixMap<double> target, double value)
        {
            int index = 0;
            foreach (double v in target)
            {
                target[index++] *= value;
            }
            return true;
        }

        /// <summary>
        /// Multiplies all pixel values in <paramref name="target"/> with one and the same constant <paramref name="value"/>,
        /// but limits the operation to the <paramref name="area"/> provided.
        /// </summary>
        /// <param name="target">The pixmap to be changed</param>
        /// <param name="value">The constant value to be multiplied.</param>
        /// <param name="area">The area to be changed</param>
        /// <returns>True when the operation succeeds</returns>
        public static bool Multiply(PixMap<double> target, double value, Rectangle area)
        {
            if (area.IsEmpty) return false;

            int right = area.Location.X + area.Width;
            int bottom = area.Location.Y + area.Height;
            for (int y = area.Location.Y; y < bottom; y++)
            {
                for (int x = area.Location.X; x < right; x++)
                {
                    target[x, y] *= value;
                }
            }
            return true;
        }

        /// <summary>
        /// Stretches the values in <paramref name="source"/> a <paramref name="factor"/> times to create a new PixMap.
        /// This does not do any interpolation between values, it is just a straight upsampling.
        /// </summary>
        /// <param name="source">The pixelmap to be stretched</param>
        /// <param name="factor">The stretch factor. This is the number of times a value will be repated</param>
        /// <returns>Stretched pixelmap</returns>
        public static PixMap<double> Stretch (PixMap<double> source, int factor)
        {
            // A factor below 1 returns source itself, not a copy.
            if (factor < 1)
                return source;

            PixMap<double> outmap = new PixMap<double>(source.Width * factor, source.Height * factor);
            for (int i = 0; i < outmap.Height; i++)
            {
                for (int j = 0; j < outmap.Width; j++)
                {
                    // Integer division maps each output pixel back to its source pixel. Example:
                    // factor 2, output (3, 5) reads source (1, 2).
                    outmap[j, i] = source[j / factor, i / factor];
                }
            }
            return outmap;
        }

        /// <summary>
        /// Fills NaN pixels of source in place with the mean of the non-NaN pixels in their 2x2
        /// block, with blocks starting at even coordinates, and returns source. Every block reads
        /// j + 1 and i + 1, so width and height must be even.
        /// </summary>
        public static PixMap<double> Interpolate(PixMap<double> source, int maxLevel)
        {
            if (maxLevel < 1) return source;

            for (int i = 0; i < source.Height; i += 2)
            {
                for (int j = 0; j < source.Width; j += 2)
                {
                    double nw = source[j, i];
                    double ne = source[j + 1, i];
                    double sw = source[j, i + 1];
                    double se = source[j + 1, i + 1];
                    int missing = 0;
                    double sum = 0.0;
                    if (double.IsNaN(nw)) { missing += 1; } else { sum += nw; }
                    if (double.IsNaN(ne)) { missing += 1; } else { sum += ne; }
                    if (double.IsNaN(sw)) { missing += 1; } else { sum += sw; }
                    if (double.IsNaN(se)) { missing += 1; } else { sum += se; }
                    // Example: 2, NaN, 4, 6 gives 12 / 3 = 4 for the NaN pixel. A block of four
                    // NaN gives 0 / 0, so it stays NaN.
                    double value = sum / (4 - missing);
                    if (double.IsNaN(nw)) { source[j, i] = value; }
                    if (double.IsNaN(ne)) { source[j + 1, i] = value; }
                    if (double.IsNaN(sw)) { source[j, i + 1] = value; }
                    if (double.IsNaN(se)) { source[j + 1, i + 1] = value; }
                }
            }
            return source;
        }

        /// <summary>
        /// Hillshade: each pixel gets the cosine between surface normal and light direction,
        /// clamped to [0, 1]. Azimuth and elevation are in degrees.
        /// </summary>
        public static PixMap<double> ReflectionMap(PixMap<double> source, double azimuth, double elevation, double exageration, double pixelsize)
        {
            double az = Math.Conversions.AngleToRadians(azimuth);
            double el = Math.Conversions.AngleToRadians(elevation);
            // Unit light vector with azimuth 0 along +Y and 90 along +X. Example: azimuth 90,
            // elevation 45 gives (0.707, 0, 0.707).
            Solbetec.Geometry.Vertex3D vec = new Solbetec.Geometry.Vertex3D(System.Math.Sin(az) * System.Math.Cos(el), System.Math.Cos(az) * System.Math.Cos(el), System.Math.Sin(el));
            // Pixels whose source value is NaN are skipped and keep the array default 0.
            PixMap<double> Reflectionpix = new PixMap<double>(source.Width, source.Height);
            for (int j = 0; j < source.Height; j++)
            {
                // Clamping at the border makes the neighbour the pixel itself, giving a one-sided
                // difference there.
                int jup = System.Math.Max(0, j - 1);
                int jdown = System.Math.Min(source.Height - 1, j + 1);
                for (int i = 0; i < source.Width; i++)
                {
                    double value = source[i, j];
                    // Equals, unlike ==, is true for NaN against NaN, so this test detects NaN; an
                    // == comparison would never match.
                    if (!value.Equals(double.NaN))
                    {
                        int iup = System.Math.Max(0, i - 1);
                        int idown = System.Math.Min(source.Width - 1, i + 1);
                        double val1 = source[iup, j];
                        // A NaN neighbour takes the centre value, so it adds no slope.
                        if (val1.Equals(double.NaN)) val1 = value;
                        double val2 = source[idown, j];
                        if (val2.Equals(double.NaN)) val2 = value;
                        double val3 = source[i, jup];
                        if (val3.Equals(double.NaN)) val3 = value;
                        double val4 = source[i, jdown];
                        if (val4.Equals(double.NaN)) val4 = value;
                        // Horizontal components come from neighbour differences scaled by
                        // exageration, and the Z component depends on pixelsize. Flat terrain with
                        // pixelsize 0 gives a zero vector, and Normalize throws.
                        Solbetec.Geometry.Vertex3D grad = Math.Vector.Normalize(new Solbetec.Geometry.Vertex3D((val1 - val2) * exageration, (val3 - val4) * exageration, 4.0 * pixelsize));

                        double dp = Math.Vector.DotProduct(grad, vec);
                        // Faces turned away from the light become 0.
                        if (dp < 0.0) dp = 0.0;
                        if (dp > 1.0) dp = 1.0;
                        Reflectionpix[i, j] = dp;
                    }
                }
            }
            return Reflectionpix;
        }
    }
}
