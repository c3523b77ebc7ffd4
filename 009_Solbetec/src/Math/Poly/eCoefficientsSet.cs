using System;

namespace Solbetec.Math.Poly
{
	/// <summary>
	/// Summary description for eCoefficientsSet.
	/// </summary>
	public enum eCoefficientsSet
	{
		/// <summary>
		/// Only the first member is set explicitly to 0; the second follows as 1.
		/// </summary>
		coeffssetToSource=0,	/* "source to target" coefficients set */
		coeffssetToTarget		/* "target to source" coefficients set */
	}
}
