using System;

namespace Solbetec.Math.Poly
{
    #region Structures

    #region PointD

    /// <summary>
    /// Represents ordered pair of doubles.
    /// </summary>
    public struct PointD
    {
        /// <summary>
        /// Represents the x-coordinate of this PointD. 
        /// </summary>
        public double X;
        /// <summary>
        /// Represents the y-coordinate of this PointD. 
        /// </summary>
        public double Y;
        
        /// <summary>
        /// Initializes a new instance of the PointD structure with the specified x- and y- coordinates.
        /// </summary>
        /// <param name="x">The X value to assign.</param>
        /// <param name="y">The Y value to assign.</param>
        public PointD(double x, double y)
        {
            X = x;
            Y = y;
        }

    }
    #endregion

    #region ControlPoint

    /// <summary>
    /// Holds one control point of a warped image.
    /// </summary>
    public struct ControlPoint
    {
        /// <summary>
        /// ptSource is the point before the coordinate 
        /// transformation.
        /// </summary>
        public PointD ptSource;

        /// <summary>
        /// ptTarget is the point after the warping.
        /// </summary>
        public PointD ptTarget;

        /// <summary>
        /// Initializes a new instance of the ControlPoint structure with the specified source and target point.
        /// </summary>
        /// <param name="source">The source value to assign.</param>
        /// <param name="target">The target value to assign.</param>
        public ControlPoint(PointD source, PointD target)
        {
            ptSource = source;
            ptTarget = target;
        }
    }
    #endregion

    #region Coefficient

    /// <summary>
    /// Represent the coefficients used to calculate the 
    /// coeficients used in the QTfA algorithm.
    /// </summary>
    public struct Coefficient
    {
        /// <summary>
        /// Represents the coeficient used with the easting value. 
        /// </summary>
        public double E;

        /// <summary>
        /// Represents the coeficient used with the northing value. 
        /// </summary>
        public double N;

        /// <summary>
        /// Initializes a new instance of the Coefficient structure with the specified east and north value.
        /// </summary>
        /// <param name="e">The E value to assign.</param>
        /// <param name="n">The N value to assign.</param>
        public Coefficient(double e, double n)
        {
            E = e;
            N = n;
        }
    }
    #endregion

    #endregion

    /// <summary>
    /// Provides the ability to convert from one coordinate system to 
    /// another according to a set of control points with known coordinates.
    /// </summary>
    public class PolyApproxHandler
    {
        #region Private Variables

        /// <summary>
        /// The two directions are fitted separately from the same points, so converting to target
        /// and back returns the start only approximately.
        /// </summary>
        private PolyApprox _toSourceApprox;   // calculates EastingSrc and NorthingSrc
        private PolyApprox _toTargetApprox;  // calculates EastingDst and NorthingDst
        #endregion


        /// <summary>
        /// Initializes a new instance of the PolyApproxHandler class that provides the ability to convert from one coordinate system to another.
        /// </summary>
        public PolyApproxHandler()
        {
            _toSourceApprox = new PolyApprox();
            _toTargetApprox = new PolyApprox();
        }


        /// <summary>
        /// Initialize the transformation and configure the calculation parameters.
        /// </summary>
        /// <param name="arControlPoints"></param>
        /// <param name="nOrder"></param>
        /// <returns></returns>
        public bool Initialize(ControlPoint[] arControlPoints, int nOrder)
        {
            // Only the first 20 control points are used, and any further ones are ignored.
            int nPoints = arControlPoints.Length;

            nPoints = System.Math.Min(nPoints, 20);
            
            // Capacity is always 20, and nPoints below says how many slots are filled.
            ControlPoints cps = new ControlPoints(20);
            for (int i = 0; i < nPoints; i++)
            {
                // Array elements of a struct type are variables, so their fields can be set in
                // place. A List<REALPOINT> would not allow this.
                cps.SourcePts[i].x = arControlPoints[i].ptSource.X;
                cps.SourcePts[i].y = arControlPoints[i].ptSource.Y;
                cps.TargetPts[i].x = arControlPoints[i].ptTarget.X;
                cps.TargetPts[i].y = arControlPoints[i].ptTarget.Y;
            }
            cps.nPoints = nPoints;

            // The forward fit comes first. If it fails, false is returned before the reverse fit
            // runs.
            if (!_toTargetApprox.SetupPoly(cps, nOrder))
                return false;

            // Now exchange the source and target coordinates and recalculate
            for (int i = 0; i < nPoints; i++)
            {
                // REALPOINT is a struct, so the temporary holds a copy and the swap loses nothing.
                REALPOINT realPointTemp = cps.SourcePts[i];
                cps.SourcePts[i] = cps.TargetPts[i];
                cps.TargetPts[i] = realPointTemp;
            }

            // Returns true only when both directions were fitted.
            return _toSourceApprox.SetupPoly(cps, nOrder);
        }

        /// <summary>
        /// Convert a source east north value to a target east north pair.
        /// </summary>
        /// <param name="dInX">Source easting.</param>
        /// <param name="dInY">Source northing.</param>
        /// <param name="dOutX">Target easting.</param>
        /// <param name="dOutY">Target northing.</param>
        public void ApproxToTarget(double dInX, double dInY, out double dOutX, out double dOutY)
        {
            REALPOINT realIn = new REALPOINT(dInX, dInY);
            REALPOINT realOut = _toTargetApprox.Approx(realIn);
            dOutX = realOut.x;
            dOutY = realOut.y;
        }

        /// <summary>
        /// Convert a target east north value to a source east north pair.
        /// </summary>
        /// <param name="dInX">Target easting.</param>
        /// <param name="dInY">Target northing.</param>
        /// <param name="dOutX">Source easting.</param>
        /// <param name="dOutY">Source northing.</param>
        public void ApproxToSource(double dInX, double dInY, out double dOutX, out double dOutY)
        {
            REALPOINT realIn = new REALPOINT(dInX, dInY);
            REALPOINT realOut = _toSourceApprox.Approx(realIn);
            dOutX = realOut.x;
            dOutY = realOut.y;
        }


        /// <summary>
        /// Get all coefficients.
        /// </summary>
        /// <param name="coeffsSet"></param>
        /// <returns></returns>
        public Coefficient[] GetCoefficients(
            eCoefficientsSet coeffsSet)
        {
            // A value other than the two cases reads the coefficients of a new, unset PolyApprox.
            PolyApprox polyApprox = new PolyApprox();
            switch( coeffsSet)                                  
            {
                case eCoefficientsSet.coeffssetToSource :
                    polyApprox = _toSourceApprox;
                    break;
                case eCoefficientsSet.coeffssetToTarget :
                    polyApprox = _toTargetApprox;
                    break;
            }

            PolyCoefficients coeffs = polyApprox.GetCoefficients();
            // Coefficient counts for orders 1 to 3, equal to (n+1)(n+2)/2. Any other order throws
            // IndexOutOfRangeException here.
            int[] nCoeffs = new int[]{3,6,10};
            int nNoCoeffs = nCoeffs[coeffs.nOrder - 1];

            Coefficient[] arCoeffs = new Coefficient[nNoCoeffs];
            for (int i = 0; i < nNoCoeffs; i++)
            {
                arCoeffs[i].E = coeffs.E[i];
                arCoeffs[i].N = coeffs.N[i];
            }

            return arCoeffs;
        }

        ///<summary>
        /// Set all coefficients.
        /// </summary>
        /// <param name="coeffsSet"></param>
        /// <param name="arCoefficients"></param>
        /// <param name="nOrder"></param>
        public bool SetCoefficients(eCoefficientsSet coeffsSet,
                    Coefficient[] arCoefficients, int nOrder)
        {  
            // Ten slots hold the largest set, which is order 3.
            PolyCoefficients coeffs = new PolyCoefficients(10);
            coeffs.nOrder = nOrder;

            // An nOrder outside 1 to 3 throws IndexOutOfRangeException here.
            int[] nCoeffs = new int[]{3,6,10};
            int nNoCoeffs = nCoeffs[nOrder - 1];
            
            // The array must hold exactly the count for nOrder; otherwise nothing is stored.
            if( nNoCoeffs != arCoefficients.Length)
                return false;       

            for (int i = 0; i < nNoCoeffs; i++)
            {
                coeffs.E[i] = arCoefficients[i].E;
                coeffs.N[i] = arCoefficients[i].N;
            }

            switch( coeffsSet)
            {
                case eCoefficientsSet.coeffssetToSource :
                    _toSourceApprox.SetCoefficients(coeffs);
                    break;
                case eCoefficientsSet.coeffssetToTarget :
                    _toTargetApprox.SetCoefficients(coeffs);
                    break;
            }
            return true;
        }


        /// <summary>
        /// Get Order
        /// </summary>
        /// <returns></returns>
        public int GetOrder()
        {
            // Only the forward fit's order is reported. Initialize gives both directions the same
            // order, but SetCoefficients can set them apart.
            return _toTargetApprox.GetOrder();
        }
    }
    /// <summary>
    /// Contains coordinates for a single point.
    /// </summary>
    public struct REALPOINT
    {
        /// <summary>
        /// X coordinate.
        /// </summary>
        public double x;
        /// <summary>
        /// Y coordinate.
        /// </summary>
        public double y;

        /// <summary>
        /// Initializes a new instance of the REALPOINT structure with the specified REALPOINT.
        /// </summary>
        /// <param name="realPoint">Point REALPOINT.</param>
        public REALPOINT(REALPOINT realPoint)
        {
            x = realPoint.x;
            y = realPoint.y;
        }

        /// <summary>
        /// Copy initializer
        /// </summary>
        /// <param name="initX"></param>
        /// <param name="initY"></param>
        public REALPOINT(double initX, double initY)
        {
            x = initX;
            y = initY;
        }
    }


    /// <summary>
    /// This structure defines the polynomial coefficients used in the calculations.
    /// The maximum order is 3.
    /// </summary>
    public struct PolyCoefficients
    {
        /// <summary>
        /// Calculate the total count of coefficients available in this.
        /// </summary>
        public int NoCoeffs
        {
            get
            {
                // Number of terms of a two-variable polynomial of degree nOrder. Example: order 2
                // gives 3*4/2 = 6. The product of two consecutive integers is even, so the
                // division is exact.
                return ((nOrder + 1) * (nOrder + 2) / 2);
            }
        }

        /// <summary>
        /// Order of the coefficients.
        /// </summary>
        /// <remarks>
        /// Because a maximum order of 3 is allowed, 3 * 10 are available.
        /// </remarks>
        public int nOrder;

        /// <summary>
        /// Easting coefficients.
        /// </summary>
        /// <remarks>
        /// The easting coefficients E[3 * 10].
        /// </remarks>
        public double[] E; // Easting coefficients 

        /// <summary>
        /// Northing coefficients.
        /// </summary>
        /// <remarks>
        /// The northing coefficients N[3 * 10].
        /// </remarks>
        public double[] N; // Northing coefficients  

        /// <summary>
        /// Initializes a new instance of the PolyCoefficients class that defines polynomial coefficients with a maximum order of three.
        /// </summary>
        /// <param name="nrCoeffs">Maximum count of coefficients.</param>
        public PolyCoefficients(int nrCoeffs)
        {
            // A non-positive count gives ten slots, enough for order 3. nOrder stays 0 until set,
            // and for that NoCoeffs is 1. Copying this struct copies the array references, so the
            // copies share coefficients.
            if (nrCoeffs <= 0)
            {
                E = new double[10];
                N = new double[10];
            }
            else
            {
                E = new double[nrCoeffs];
                N = new double[nrCoeffs];
            }

            nOrder = 0;
        }
    }

    /// <summary>
    /// Holds the target and source coordinates of all control points.
    /// </summary>
    /// <remarks>
    /// This structure always deals with 20 control points provided 
    /// through defines the appropriate points for first, second, and 
    /// third ordet.
    /// </remarks>
    public struct ControlPoints
    {
        /// <summary>
        /// Points in the source system.
        /// </summary>
        public REALPOINT[] SourcePts;

        /// <summary>
        /// Points in the target system.
        /// </summary>
        public REALPOINT[] TargetPts;

        /// <summary>
        /// Number of control points.
        /// </summary>
        public int nPoints; 

        /// <summary>
        /// Initializes a new instance of the ControlPoints class that defines coordinates of all control points.
        /// </summary>
        /// <param name="points">Count of points.</param>
        public ControlPoints(int points)
        {
            // A non-positive count allocates 20 slots, but nPoints keeps the given value.
            if (points <= 0)
            {
                SourcePts = new REALPOINT[20];
                TargetPts = new REALPOINT[20];
            }
            else
            {
                SourcePts = new REALPOINT[points];
                TargetPts = new REALPOINT[points];
            }
            nPoints = points;
        }
    }
}
