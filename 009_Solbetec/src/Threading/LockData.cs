/*
 * Records one lock attempt for diagnostics: its id, outcome, captured stack, thread and three
 * timestamps. TryMs measures start to try and LockMs try to end, each -1 while its later timestamp
 * is unset.
 */
using System;
using System.Reflection;

namespace Solbetec.Threading
{
	class LockData
	{
		[Obfuscation(Exclude = true, ApplyToMembers = true)]
		internal enum state
		{
			unknown,
			successfull,
			failed
		}

		public long id;
		public LockData.state status;
		public string stack = string.Empty;
	    public DateTime starttime = DateTime.MinValue;
		public DateTime trytime = DateTime.MinValue;
		public DateTime endtime = DateTime.MinValue;
		public int threadid = 0;

		public string ToString (string message = null)
		{
			// The optional message is prepended; for example, start 10:00:00.000 and try
			// 10:00:00.250 print enter ms 250.0.
			return string.Format ("{0}ID : {1}, state : {2}, thread : {3}, start time : {4:o}, enter ms {5:0.0}, lock ms {6:0.0}, stack : {7}", message, id, status, threadid, starttime, TryMs, LockMs, stack);
		}

		public double TryMs
		{
			get { return (trytime == DateTime.MinValue) ? -1 : (trytime - starttime).TotalMilliseconds; }
		}

		public double LockMs
		{
			get {return (endtime == DateTime.MinValue) ? -1 : (endtime - trytime).TotalMilliseconds;}
		}
	}
}
