using System;
using System.Linq;

namespace Solbetec.Math.Poly
{
    /// <summary>
    /// Fits a polynomial of order 1 to 3 that maps source control points to target points by least
    /// squares, then applies it. While _approxFnc is 0 there is no active fit and Approx returns
    /// (0,0).
    /// </summary>
    public class PolyApprox
    {
        /// <summary>
        /// 0 means no fit. 1 to 3 picks the evaluator that Approx uses, and it must agree with
        /// _Coeffs.nOrder.
        /// </summary>
        private int _approxFnc;
        private PolyCoefficients _Coeffs;
        /// <summary>
        /// Needs a prior successful fit, because _Coeffs is only assigned in CalcCoefficients.
        /// </summary>
        public int GetOrder()
        {
            return _Coeffs.nOrder;
        }
        public PolyApprox()
        {
        }
        /// <summary>
        /// Each order needs more points than its number of terms: 4, 8 and 12 points against 3, 6
        /// and 10 terms. A rejected order or point count returns before touching _approxFnc, so any
        /// earlier fit stays in effect. Only a solver failure clears it.
        /// </summary>
        public bool SetupPoly(ControlPoints CP, int nOrder)
        {
            // order is the order of polynom used to transformation 
            // >>> We need more control points than factors in polinom equation, that is why minimal nrPoints > nOrder
            switch (nOrder)
            {
                case 1: // for polynom 1st order at least 4 CP are needed
                    if (CP.nPoints < 4) return false;
                    _approxFnc = 1;
                    break;
                case 2:
                    if (CP.nPoints < 8) return false;
                    _approxFnc = 2;
                    break;
                case 3:
                    if (CP.nPoints < 12) return false;
                    _approxFnc = 3;
                    break;
                default:
                    return false;
            }
            if (!CalcCoefficients(CP, nOrder))
            {
                _approxFnc = 0;
                return false;
            }
            return true;
        }
        private bool CalcCoefficients(ControlPoints CP, int nOrder)
        {
            // Sized for all ten cubic terms. The fit fills only the first NoCoeffs entries.
            var recPolyCoeffs = new PolyCoefficients(10);
            recPolyCoeffs.nOrder = nOrder;
            var recPolyArgs = new PolyArguments(recPolyCoeffs.NoCoeffs);
            CalcLeastSquares(CP, recPolyArgs);
            if (SolveMatrix(recPolyArgs, recPolyCoeffs))
            {
                // _Coeffs is replaced only on success, so a singular system keeps the old
                // coefficients.
                _Coeffs = recPolyCoeffs;
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Gauss-Jordan elimination with partial pivoting. It solves one matrix for two right-hand
        /// sides at once: A gives the E (x) coefficients and B gives the N (y) coefficients. Args
        /// is changed in place.
        /// </summary>
        private bool SolveMatrix(PolyArguments Args, PolyCoefficients Coeffs)
        {
            int nRow = 0, nCol, nPivot, nSwap;
            double dPivotSize, dCompare, dFactor;

            var matrix = Args.Matrix;

            //	Process every row, starting at the top, and establish a 1 leading diagonal
            //	The working row is nRow

            for (nRow = 0; nRow < Args.Size; nRow++) // do till all the rows of the matrix have been scanned
            {
                nCol = nRow;
                // The scan below picks the entry with the largest magnitude at or under the
                // working row, which limits rounding error.
                dPivotSize = matrix[nRow, nCol]; // start with the leading digonal valume as pivot 

                //	Find the row with the largest value in this row. The search starts
                //	with the leading digonal value
                nPivot = nRow;
                var scanRow = nRow;
                while (scanRow < Args.Size)
                {
                    // do until all the rows below the one being worked on have been scanned 
                    dCompare = System.Math.Abs(matrix[scanRow, nCol]);
                    if (dCompare > System.Math.Abs(dPivotSize)) // IF any entry is bigger than the current one, remember the 
                    {
                        // value, and the row number 
                        dPivotSize = matrix[scanRow, nCol];
                        nPivot = scanRow;
                    }
                    scanRow = scanRow + 1;
                }
                //	If we found a non-zero pivot value, swap the rows to get the
                //	pivot value to the leading diagonal, if necessary
                if (dPivotSize == 0.0)
                {
                    // Only an exact zero counts as singular. A tiny pivot is still divided by.
                    return false;
                }
                else
                {
                    // A and B are swapped with the matrix row so that each equation keeps its own
                    // right-hand side.
                    if (nPivot != nRow)
                    {
                        // is the largest pivot somewhere else? if so swap it to the leading diagonal position
                        int column;  // swap each column in the pivot row with the working row  
                        for (column = 0; column < Args.Size; column++)
                        {
                            var dummy = matrix[nPivot, column];
                            matrix[nPivot, column] = matrix[nRow, column];
                            matrix[nRow, column] = dummy;
                        }
                        var dummy1D = Args.A[nPivot]; // swap the A terms too
                        Args.A[nPivot] = Args.A[nRow];
                        Args.A[nRow] = dummy1D;
                        dummy1D = Args.B[nPivot]; // swap the B terms too
                        Args.B[nPivot] = Args.B[nRow];
                        Args.B[nRow] = dummy1D;
                    }
                    // Now process each row in turn, adjusting it by a multiple of the working row which will reduce the row non zero value
                    {
                        int scanForDivisors;
                        // Rows above the pivot are cleared as well as rows below, so the matrix
                        // ends up diagonal and no back substitution is needed.
                        for (scanForDivisors = 0; scanForDivisors < Args.Size; scanForDivisors++)
                        {
                            // do until all the rows below the one being worked on have been scanned 
                            if (scanForDivisors != nRow)
                            {
                                // do not change the working row
                                dFactor = matrix[scanForDivisors, nCol] / dPivotSize;
                                // Columns left of nCol are already zero in the working row, so
                                // starting at nCol loses nothing.
                                for (nSwap = nCol; nSwap < Args.Size; nSwap++)
                                {
                                    // do for each sw on that row , subtract a multiple of the working  row 
                                    matrix[scanForDivisors, nSwap] = matrix[scanForDivisors, nSwap] - dFactor * matrix[nRow, nSwap];
                                    // to reduce the column value to Zero
                                }
                                Args.A[scanForDivisors] = Args.A[scanForDivisors] - dFactor * Args.A[nRow];
                                Args.B[scanForDivisors] = Args.B[scanForDivisors] - dFactor * Args.B[nRow];
                            }
                        }
                    }
                }
            }
            // all the rows have been adjusted so it is the Unit Matrix with the adjusted A and B terms
            // Now solve them for each A and B term
            {
                int column;
                for (column = 0; column < Args.Size; column++)
                {
                    // The pivots were never scaled to 1, so each diagonal entry still has to be
                    // divided out here.
                    Coeffs.E[column] = Args.A[column] / matrix[column, column];
                    Coeffs.N[column] = Args.B[column] / matrix[column, column];
                }
            }
            return true;
        }
        /// <summary>
        /// Builds the normal equations. Matrix[r,c] is the sum of Term(r)*Term(c) over all points,
        /// using source coordinates. A[r] and B[r] are the sums of target x and target y times
        /// Term(r). That makes the fit map source to target.
        /// </summary>
        private void CalcLeastSquares(ControlPoints CP, PolyArguments polyArguments)
        {

            //	This Calculates a symetrix matrix for the least squares solution
            //	We just build up the terms sample by sample
            {
                int row, column;
                int nSamp;

                // first zero all the values
                for (row = 0; row < polyArguments.Size; row++)
                {
                    // Only the upper triangle is zeroed and accumulated, because the lower
                    // triangle is copied from it at the end.
                    for (column = row; column < polyArguments.Size; column++)
                    {
                        polyArguments.Matrix[row, column] = 0;
                    }
                    polyArguments.A[row] = polyArguments.B[row] = 0;
                }
                // now , for each control point set, get a term value for each row, and add the terms to the matrix to solve the unknown coefficients

                for (nSamp = 0; nSamp < CP.nPoints; nSamp++) // for each control point 
                {
                    for (row = 0; row < polyArguments.Size; row++) // for each row of the matrix 
                    {
                        double value = Term(row, CP.SourcePts[nSamp].x, CP.SourcePts[nSamp].y); //  Get the terms corresponding to this row
                        for (column = row; column < polyArguments.Size; column++) // for each column 
                        {
                            polyArguments.Matrix[row, column] = polyArguments.Matrix[row, column] + value * Term(column, CP.SourcePts[nSamp].x, CP.SourcePts[nSamp].y);
                        }
                        polyArguments.A[row] = polyArguments.A[row] + CP.TargetPts[nSamp].x * value;
                        polyArguments.B[row] = polyArguments.B[row] + CP.TargetPts[nSamp].y * value;
                    }
                }
                // the dummy symetric matrix is now populated , so make the part below the diagonal equal the value above
                for (row = 1; row < polyArguments.Size; row++)
                    for (column = 0; column < row; column++)
                        polyArguments.Matrix[row, column] = polyArguments.Matrix[column, row];
            }
        }
        /// <summary>
        /// Returns (0,0) when no fit is active.
        /// </summary>
        public REALPOINT Approx(REALPOINT ptIn)
        {
            switch (_approxFnc)
            {
                case 1: return Approx1st(ptIn);
                case 2: return Approx2nd(ptIn);
                case 3: return Approx3rd(ptIn);
            }
            return new REALPOINT(0, 0);
        }
        private REALPOINT Approx1st(REALPOINT Pt)
        {
            REALPOINT ptApprox;
            ptApprox.x = _Coeffs.E[0] + _Coeffs.E[1] * Pt.x + _Coeffs.E[2] * Pt.y;
            ptApprox.y = _Coeffs.N[0] + _Coeffs.N[1] * Pt.x + _Coeffs.N[2] * Pt.y;
            return ptApprox;
        }
        private REALPOINT Approx2nd(REALPOINT Pt)
        {
            double x2, y2, xy;
            x2 = Pt.x * Pt.x;
            y2 = Pt.y * Pt.y;
            xy = Pt.y * Pt.x;
            REALPOINT ptApprox;
            ptApprox.x = _Coeffs.E[0] + _Coeffs.E[1] * Pt.x + _Coeffs.E[2] * Pt.y + _Coeffs.E[3] * x2 + _Coeffs.E[4] * xy + _Coeffs.E[5] * y2;
            ptApprox.y = _Coeffs.N[0] + _Coeffs.N[1] * Pt.x + _Coeffs.N[2] * Pt.y + _Coeffs.N[3] * x2 + _Coeffs.N[4] * xy + _Coeffs.N[5] * y2;
            return ptApprox;
        }
        private REALPOINT Approx3rd(REALPOINT Pt)
        {
            double x2, xy, y2, x3, x2y, xy2, y3;
            x2 = Pt.x * Pt.x;
            xy = Pt.x * Pt.y;
            y2 = Pt.y * Pt.y;
            x3 = Pt.x * x2;
            x2y = x2 * Pt.y;
            xy2 = Pt.x * y2;
            y3 = Pt.y * y2;
            REALPOINT ptApprox;
            ptApprox.x = _Coeffs.E[0] + _Coeffs.E[1] * Pt.x + _Coeffs.E[2] * Pt.y + _Coeffs.E[3] * x2 + _Coeffs.E[4] * xy + _Coeffs.E[5] * y2 +
                _Coeffs.E[6] * x3 + _Coeffs.E[7] * x2y + _Coeffs.E[8] * xy2 + _Coeffs.E[9] * y3;

            ptApprox.y = _Coeffs.N[0] + _Coeffs.N[1] * Pt.x + _Coeffs.N[2] * Pt.y + _Coeffs.N[3] * x2 + _Coeffs.N[4] * xy + _Coeffs.N[5] * y2 +
                _Coeffs.N[6] * x3 + _Coeffs.N[7] * x2y + _Coeffs.N[8] * xy2 + _Coeffs.N[9] * y3;
            return ptApprox;
        }
        /// <summary>
        /// The term index must match the coefficient index used in Approx1st, Approx2nd and
        /// Approx3rd: 1, x, y, x², xy, y², x³, x²y, xy², y³. Example: Term(7, 2, 3) = 2*2*3 = 12.
        /// An index outside 0 to 9 gives 0.
        /// </summary>
        public static double Term(int term, double Est, double Nrt)
        {
            switch (term)
            {
                case 0: return 1;
                case 1: return Est;
                case 2: return Nrt;
                case 3: return Est * Est;
                case 4: return Est * Nrt;
                case 5: return Nrt * Nrt;
                case 6: return Est * Est * Est;
                case 7: return Est * Est * Nrt;
                case 8: return Est * Nrt * Nrt;
                case 9: return Nrt * Nrt * Nrt;
            }
            return 0;
        }
        public PolyCoefficients GetCoefficients()
        {
            return _Coeffs;
        }

        /// <summary>
        /// Copies into _Coeffs, which gets room for order 3 when no fit has made it yet. Coeffs.N
        /// needs at least as many entries as Coeffs.E. An unknown order returns false after the
        /// copy and leaves _approxFnc unchanged.
        /// </summary>
        public bool SetCoefficients(PolyCoefficients Coeffs)
        {
            if (_Coeffs.E == null)
                _Coeffs = new PolyCoefficients(10);
            var nLim = Coeffs.E.Count();
            for (int i = 0; i < nLim; i++)
            {
                _Coeffs.E[i] = Coeffs.E[i];
                _Coeffs.N[i] = Coeffs.N[i];
            }
            _Coeffs.nOrder = Coeffs.nOrder;
            switch (_Coeffs.nOrder)
            {
                case 1: _approxFnc = 1; break;
                case 2: _approxFnc = 2; break;
                case 3: _approxFnc = 3; break;
                default: return false;
            }
            return true;
        }
    }
}
