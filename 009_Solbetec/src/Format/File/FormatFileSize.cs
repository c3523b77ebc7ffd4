/*
 * Turns a byte count into a one-decimal string in the largest 1024-based unit the count exceeds.
 * The comparisons are strict: 1536 gives "1.5 KB", while exactly 1024 gives "1024 bytes".
 */
using System;

namespace Solbetec.Format.File
{
	public class FormatFileSize
	{
		public static double _kb = 1024;
		public static double _mb = System.Math.Pow(_kb, 2);
		public static double _gb = System.Math.Pow(_kb, 3);
		public static double _tb = System.Math.Pow(_kb, 4);

		private FormatFileSize() { }

		public static string Format(long bytes)
		{
			if (bytes > _tb)
			{
				return string.Format("{0:F1} Tb", bytes/_tb);
			}
			if (bytes > _gb)
			{
				return string.Format("{0:F1} GB", bytes / _gb);
			}
			if (bytes > _mb)
			{
				return string.Format("{0:F1} MB", bytes / _mb);
			}
			if (bytes > _kb)
			{
				return string.Format("{0:F1} KB", bytes / _kb);
			}
			return string.Format("{0} bytes", bytes);
		}
	}
}
