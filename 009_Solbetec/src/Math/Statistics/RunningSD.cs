/*
 * Keeps a standard deviation over the values seen within the last period of time. Each Add removes
 * entries at least one period old from the front of a time-ordered list, subtracting them from the
 * shared SD, then appends the new value.
 */
using System;
using System.Collections.Generic;

namespace Solbetec.Math.Statistics
{
	[Serializable]
	public class RunningSD
	{
		private TimeSpan _period;
		private List<KeyValuePair<DateTime, double>> _values = new List<KeyValuePair<DateTime, double>>();
		private SD _sd = new SD();

		public RunningSD(TimeSpan period)
		{
			_period = period;
		}

		public void Add(DateTime time, double value)
		{
			// NaN and infinity are skipped so they never enter the sums.
			if (double.IsNaN(value) || double.IsInfinity(value))
				return;

			if (_values.Count > 0)
			{
				// Earlier times are dropped, which keeps the list sorted so the scan below can
				// stop early. Equal times are accepted.
				if (_values[_values.Count - 1].Key > time)
					return;
			}

			var keysToRemove = new List<KeyValuePair<DateTime, double>>();

			foreach (var keyValue in _values)
			{
				// Example: with period 10 s and values at 0 s and 5 s, adding at 12 s removes the
				// 0 s entry, which is 12 s old; the 5 s entry, 7 s old, stops the scan.
				if ((time - keyValue.Key) < _period)
					break;
				keysToRemove.Add(keyValue);
			}
			foreach (var keyValue in keysToRemove)
			{
				_sd.Subtract(keyValue.Value);
				_values.Remove(keyValue);
			}

			_values.Add(new KeyValuePair<DateTime, double>(time, value));
			_sd.Add(value);
		}

		public SD SD
		{
			get { return _sd; }
		}
	}
}
