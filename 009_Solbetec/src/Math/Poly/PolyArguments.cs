/*
 * Holds the Size×Size least-squares matrix and the two right-hand vectors A and B that PolyApprox
 * fills, row-swaps and reduces in place.
 */
using Solbetec.Math.Algebra;

namespace Solbetec.Math.Poly
{
    public class PolyArguments
    {
        private double[] _A;
        public double[] A
        {
            get { return _A; }
            set { _A = value; }
        }

        private double[] _B;
        public double[] B
        {
            get { return _B; }
            set { _B = value; }
        }

        private int _size;
        public int Size
        {
            get { return _size; }
            set { _size = value; }
        }

        private MatrixD _matrix = new MatrixD(1, 1);
        public MatrixD Matrix
        {
            get { return _matrix; }
            set { _matrix = value; }
        }

        public PolyArguments(int Size)
        {
            _size = Size;
            // If allocation throws, the error is swallowed: the matrix stays 1×1 and A and B stay
            // null, while Size still reports the request. Setting Size later resizes nothing.
            try
            {
                _matrix = new MatrixD(_size, _size);
                _A = new double[_size];
                _B = new double[_size];
            }
            catch
            {
            }
        }
    }
}
