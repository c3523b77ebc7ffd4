/*
 * A double-precision X/Y pair, implicitly convertible from an integer System.Drawing.Point.
 */
using System.Drawing;

namespace Solbetec.Math.Mercator
{
	public struct DPoint
	{
		public DPoint(double x, double y) : this()
		{
			X = x;
			Y = y;
		}
		public double X { get; set; }
		public double Y { get; set; }

		public static implicit operator DPoint(Point p)
		{
			return new DPoint(p.X, p.Y);
		}
	}
}
