using System;

namespace Solbetec.Math.Algebra
{
    /// <summary>
    /// LU factorization with partial pivoting, stored in one matrix. L is below the diagonal with
    /// an implied unit diagonal; U is on and above it.
    /// </summary>
    internal class MatrixDLUDecomposition
    {
// Use a "left-looking", dot-product, Crout/Doolittle algorithm.
        public MatrixDLUDecomposition(MatrixD matrix)
        {
            Initialize(matrix);
            Decompose();
        }

        private void Initialize(MatrixD matrix)
        {
            // Works on a clone so the caller's matrix is never modified.
            _luMatrix = (MatrixD) matrix.Clone();

            // Initialize the pivot sign and pivot vector arrays
            // that record the row permutation effected by partial pivoting.
            _pivotSign = 1;
            _pivotVector = new int[matrix.Height];
            for (var r = 0; r < matrix.Height; r++)
                _pivotVector[r] = r;
        }

        private void Decompose()
        {
            for (var c = 0; c < _luMatrix.Width; c++)
            {
                // Get all the column values
                var columnData = _luMatrix.ColumnData(c);

                // Apply previous transformations
                for (var r = 0; r < _luMatrix.Height; r++)
                {
                    var luRowData = _luMatrix.RowData(r);

                    // Take min of i,j and multiply row i and column j
                    var ij = System.Math.Min(r, c);
                    var sum = 0.0;
                    for (var i = 0; i < ij; i++)
                    {
                        sum += luRowData[i]*columnData[i];
                    }

                    // Subtract sum from 
                    _luMatrix[r, c] = columnData[r] -= sum;
                }

                // Find pivot and exchange if necessary
                var p = c;
                for (var pivot = c + 1; pivot < _luMatrix.Height; pivot++)
                {
                    if (System.Math.Abs(columnData[pivot]) > System.Math.Abs(columnData[p]))
                    {
                        p = pivot;
                    }
                }

                // if current pivot is not p, change the rows
                if (p != c)
                {
                    for (var j = 0; j < _luMatrix.Width; j++)
                    {
                        var t = _luMatrix[p, j];
                        _luMatrix[p, j] = _luMatrix[c, j];
                        _luMatrix[c, j] = t;
                    }

                    var v = _pivotVector[p];
                    _pivotVector[p] = _pivotVector[c];
                    _pivotVector[c] = v;
                    // Each row swap flips the sign of the determinant.
                    _pivotSign = -_pivotSign;
                }

                // Compute multipliers
                if ((c < _luMatrix.Height) & (_luMatrix[c, c] != 0.0))
                {
                    for (var i = c + 1; i < _luMatrix.Height; i++)
                        _luMatrix[i, c] /= _luMatrix[c, c];
                }
            }
        }

        /// <summary>
        /// The determinant is the pivot sign times the product of U's diagonal. For [[0,1],[1,0]]
        /// there is one swap, the diagonal is 1,1, and the result is -1.
        /// </summary>
        public double Determinant()
        {
            // calculates the determinant of a matrix using the LU decomposition

            // Combine all the diaginal values
            // multiply those with the pivotSign to give detIA
            double result = _pivotSign;
            for (var d = 0; d < _luMatrix.Width; d++)
                result *= _luMatrix[d, d];

            return result;
        }

        private int _pivotSign;
        private int[] _pivotVector;
        private MatrixD _luMatrix;
    }
}
