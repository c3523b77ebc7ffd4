/*
 * Keeps a count, a sum and a sum of squares, so values can be added or removed in constant time.
 */
using System;

namespace Solbetec.Math.Statistics
{
	[Serializable]
	public class SD
	{
		private double _sigma;
		private double _sigma2;
		private int _count;

		public void Add(double value)
		{
			_sigma += value;
			_sigma2 += value * value;
			_count++;
		}

		public void Subtract(double value)
		{
			// Ignored when empty, so the count never goes negative.
			if (_count > 0)
			{
				_sigma -= value;
				_sigma2 -= value * value;
				_count--;
			}
		}

		public void Reset()
		{
			_count = 0;
			_sigma = 0;
			_sigma2 = 0;
		}

		public double Mean
		{
			// Returns 0 for a single value as well as for none.
			get { return _count > 1 ? _sigma / _count : 0; }
		}

		public double StandardDeviation
		{
			get
			{
				if (_count > 1)
				{
					var mean = Mean;
					// Sample variance with n-1. Example with 2 and 4: the sums are 6 and 20, the
					// mean is 3, 20-18 = 2, so variance is 2 and SD about 1.414. Rounding can
					// leave variance at zero or below, which returns 0.
					var totalVariance = _sigma2 - _count * mean * mean;
					var variance = totalVariance / (_count - 1);
					if (variance > 0)
						return System.Math.Sqrt(variance);
				}
				return 0;
			}
		}

		public double ConfidenceLevel1D
		{
			// Scales the standard deviation by a fixed factor.
			get { return StandardDeviation * 1.95996428539; }
		}

		public double ConfidenceLevel2D
		{
			get { return StandardDeviation * 2.44774794454; }
		}
	}
}
