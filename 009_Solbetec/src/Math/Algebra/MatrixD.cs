/*
 * Dense matrix of doubles held in a 2-D array whose size, at least 1x1, is fixed at construction.
 * Every element access in the class goes through the bounds-checked indexer. The arithmetic
 * operators and Transpose each build a new matrix and leave their operands unchanged. Determinant
 * works on a clone: MatrixDLUDecomposition factors it with partial pivoting and multiplies the
 * diagonal by the pivot sign.
 */
#region

using System;

#endregion

namespace Solbetec.Math.Algebra
{
    public class MatrixD : IEquatable<MatrixD>, ICloneable
    {
        public int Height
        {
            get { return _height; }
        }

        public int Width
        {
            get { return _width; }
        }

        /// <summary>
        /// Returns the backing array itself, not a copy, so writes through it change this matrix.
        /// </summary>
        public double[,] Data
        {
            get { return _data; }
        }

        /// <summary>
        /// Builds a new array, so changing it doesn't change the matrix; a row out of range throws
        /// through the indexer.
        /// </summary>
        public double[] RowData(int row)
        {
            var rowData = new double[Width];
            for (var c = 0; c < Width; c++)
            {
                rowData[c] = this[row, c];
            }
            return rowData;
        }

        public double[] ColumnData(int column)
        {
            var columnData = new double[Height];
            for (var r = 0; r < Height; r++)
            {
                columnData[r] = this[r, column];
            }
            return columnData;
        }

        public MatrixD(int height, int width)
        {
            if (height < 1 || width < 1)
                throw new ArgumentException("Matrix should have at least one column and row");

            _height = height;
            _width = width;
            _data = new double[height, width];
        }

        /// <summary>
        /// Data is read row by row: for a 2x3 matrix, element (1,2) comes from data[1*3+2] =
        /// data[5].
        /// </summary>
        public MatrixD(int height, int width, double[] data)
        {
            if (height < 1 || width < 1)
                throw new ArgumentException("Matrix should have at least one column and row");
            // A 2x3 matrix needs exactly 6 values; any other length throws.
            if (height * width != data.GetLength(0))
                throw new ArgumentException("Size of data does not match matrix dimensions");

            _height = height;
            _width = width;
            _data = new double[height, width];

            for (int r = 0; r < _height; r++)
            {
                for (int c = 0; c < _width; c++)
                {
                    this[r, c] = data[r * _width + c];
                }
            }
        }

        /// <summary>
        /// Both reads and writes throw ArgumentOutOfRangeException for an index outside 0..Height-1
        /// or 0..Width-1.
        /// </summary>
        public double this[int row, int col]
        {
            get
            {
                if (IsValid(row, col))
                    return _data[row, col];
                throw new ArgumentOutOfRangeException();
            }
            set
            {
                if (IsValid(row, col))
                    _data[row, col] = value;
                else
                    throw new ArgumentOutOfRangeException();
            }
        }

        bool IsValid(int row, int col)
        {
            return (row >= 0 && row < Height && col >= 0 && col < Width);
        }

        /// <summary>
        /// Both matrices must have the same height and width.
        /// </summary>
        public static MatrixD operator +(MatrixD arg1, MatrixD arg2)
        {
            if (arg1.Height != arg2.Height || arg1.Width != arg2.Width)
                throw new ArgumentException("Matrices are not the same size");

            var res = new MatrixD(arg1.Height, arg1.Width);

            for (var r = 0; r < arg1.Height; r++)
                for (var c = 0; c < arg1.Width; c++)
                    res[r, c] = arg1[r, c] + arg2[r, c];

            return res;
        }

        /// <summary>
        /// Only the matrix + scalar order is declared; scalar + matrix doesn't compile. The same
        /// holds for the other scalar operators.
        /// </summary>
        public static MatrixD operator +(MatrixD arg1, double arg2)
        {
            var res = new MatrixD(arg1.Height, arg1.Width);

            for (var r = 0; r < arg1.Height; r++)
                for (var c = 0; c < arg1.Width; c++)
                    res[r, c] = arg1[r, c] + arg2;

            return res;
        }

        public static MatrixD operator -(MatrixD arg1, MatrixD arg2)
        {
            if (arg1.Height != arg2.Height || arg1.Width != arg2.Width)
                throw new ArgumentException("Matrices are not the same size");

            var res = new MatrixD(arg1.Height, arg1.Width);

            for (var r = 0; r < arg1.Height; r++)
                for (var c = 0; c < arg1.Width; c++)
                    res[r, c] = arg1[r, c] - arg2[r, c];

            return res;
        }

        public static MatrixD operator -(MatrixD arg1, double arg2)
        {
            var res = new MatrixD(arg1.Height, arg1.Width);

            for (var r = 0; r < arg1.Height; r++)
                for (var c = 0; c < arg1.Width; c++)
                    res[r, c] = arg1[r, c] - arg2;

            return res;
        }

        public static MatrixD operator *(MatrixD arg1, MatrixD arg2)
        {
            // Expected dimensions:
            // arg1 = (m[a],n[a])
            // arg2 = (m[b],n[b])
            // n[a]==m[b]
            if (arg1.Width != arg2.Height) // n[a] != m[b]
                throw new ArgumentException("Inner dimensions for matrix multiplication must agree");

            // multiplying (m[a],n[a]) with size of (m[b],n[b]) will result in (m[a],n[b])
            var res = new MatrixD(arg1.Height, arg2.Width);

            // The result is arg1.Height by arg2.Width. For example, a 2x3 matrix times a 3x1
            // matrix gives a 2x1 result.
            for (var r = 0; r < res.Height; r++)
            {
                for (var c = 0; c < res.Width; c++)
                {
                    // we now want to get the results for each index of the result (r,c) by taking the row data (r) and the column data (c)
                    double sum = 0;
                    for (var i = 0; i < arg1.Width; i++)
                    {
                        // take ri from left arg and ic from right and for each index of both add up
                        sum += arg1[r, i]*arg2[i, c];
                    }
                    res[r, c] = sum;
                }
            }
            return res;
        }

        public static MatrixD operator *(MatrixD arg1, double arg2)
        {
            var res = new MatrixD(arg1.Height, arg1.Width);

            for (var r = 0; r < arg1.Height; r++)
                for (var c = 0; c < arg1.Width; c++)
                    res[r, c] = arg1[r, c]*arg2;

            return res;
        }

        /// <summary>
        /// A 2x3 matrix becomes 3x2, with element (r,c) moved to (c,r).
        /// </summary>
        public MatrixD Transpose()
        {
            var res = new MatrixD(Width, Height);

            for (var r = 0; r < Height; r++)
                for (var c = 0; c < Width; c++)
                    res[c, r] = this[r, c];

            return res;
        }

        /// <summary>
        /// Example: [[1,2],[3,4]] swaps its rows to pivot on 3, giving diagonal 3 and 2/3 with sign
        /// -1, so the result is -2.
        /// </summary>
        public double Determinant()
        {
            if (Height != Width)
                throw new ArgumentException("Matrix should be square when calculating the determinant");

            var decomp = new MatrixDLUDecomposition(this);
            return decomp.Determinant();
        }

        /// <summary>
        /// Elements off the diagonal keep their default 0; a dimension below 1 throws in the
        /// constructor.
        /// </summary>
        public static MatrixD Identity(int dimension)
        {
            // Creates identity (square) matrix of given dimension
            var m = new MatrixD(dimension, dimension);
            for (var r = 0; r < dimension; r++)
                m[r, r] = 1;
            return m;
        }

        /// <summary>
        /// The 2x2 identity prints as "[1.000,0.000],[0.000,1.000]"; F3 follows the current
        /// culture, so the decimal separator can be a comma.
        /// </summary>
        public override string ToString()
        {
            var s = "";
            for (var r = 0; r < Height; r++)
            {
                s += "[";
                for (var c = 0; c < Width; c++)
                {
                    s += (this[r, c]).ToString("F3");
                    if (c < Width - 1)
                        s += ",";
                }
                s += "]";
                if (r < Height - 1)
                    s += ",";
            }
            return s;
        }

        /// <summary>
        /// Elements are compared exactly, so results that differ only by rounding, such as 0.1+0.2
        /// against 0.3, are unequal.
        /// </summary>
        public bool Equals(MatrixD other)
        {
            if (other.Height != Height || other.Width != Width) // Both should have equal lengths
                return false;

            // From this point all element should have an equal value in both arrays
            for (var r = 0; r < Height; r++)
                for (var c = 0; c < Width; c++)
                    if (other[r, c] != this[r, c])
                        return false;

            return true;
        }

        /// <summary>
        /// Copies element by element into a new matrix, so the clone shares no storage with the
        /// original; callers cast the returned object back to MatrixD.
        /// </summary>
        public object Clone()
        {
            var cloned = new MatrixD(Height, Width);
            for (var r = 0; r < Height; r++)
                for (var c = 0; c < Width; c++)
                    cloned[r, c] = this[r, c];
            return cloned;
        }

        /// <summary>
        /// Readonly fixes the size and the array reference, but the elements can still be changed.
        /// </summary>
        private readonly int _height;
        private readonly int _width;
        private readonly double[,] _data;
    }
}
