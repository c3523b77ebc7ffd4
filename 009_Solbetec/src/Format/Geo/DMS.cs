namespace Solbetec.Format.Geo
{
	using System;

	public struct DMS
	{
		private int _degrees;
		private int _minutes;
		private double _seconds;
		private Hemisphere _hemisphere;

		public DMS(double value, bool bIsLatitude)
		{
			double doubleValue = Math.Abs(value);
			// new decimal(double) throws OverflowException for NaN or for values outside the
			// decimal range.
			decimal decimalValue = new decimal(doubleValue);
			decimal degrees = decimal.Floor(decimalValue);
			decimalValue = (decimalValue - degrees) * 60m;
			decimal minutes = decimal.Floor(decimalValue);
			decimal seconds = (decimalValue - minutes) * 60m;
			_degrees = Convert.ToInt32(degrees);
			_minutes = Convert.ToInt32(minutes);
			_seconds = Convert.ToDouble(seconds);

			if (bIsLatitude)
			{
				_hemisphere = (value < 0) ? Hemisphere.South : Hemisphere.North;
			}
			else
			{
				_hemisphere = (value < 0) ? Hemisphere.West : Hemisphere.East;
			}

			// Example: 10.999999999 splits into 10°, 59' and about 59.9999964", which is above
			// 59.99999, so it rolls over to 11° 0' 0".
			CorrectValues(ref this, 5);
		}

		public static void CorrectValues(ref DMS dms, int numberOfDecimals = 5)
		{
			// With 5 decimals the threshold is 59.99999. Seconds above it are set to 0 and a
			// minute is carried, and a resulting 60 minutes carries one degree.
			double dummy = 60 - 1 / Math.Pow(10, numberOfDecimals);
			if (dms.Seconds > dummy)
			{
				dms.Seconds = 0;
				dms.Minutes++;
			}
			if (dms.Minutes == 60)
			{
				dms.Minutes = 0;
				dms.Degrees++;
			}
		}

		public int Degrees
		{
			get { return _degrees; }
			set { _degrees = value; }
		}

		public int Minutes
		{
			get { return _minutes; }
			set { _minutes = value; }
		}

		public double Seconds
		{
			get { return _seconds; }
			set { _seconds = value; }
		}

		public Hemisphere Hemisphere
		{
			get { return _hemisphere; }
			set { _hemisphere = value; }
		}

		/// <summary>
		/// Example: 45° 30' 0" with South gives -45.5.
		/// </summary>
		public double ToDouble()
		{
			double value = _degrees + _minutes / (double)60 + _seconds / (double)3600;
			if ((Hemisphere == Hemisphere.South) || (Hemisphere == Hemisphere.West))
				value *= -1.0;

			return value;
		}
	}
}
