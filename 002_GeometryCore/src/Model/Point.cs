/*
 * Mutable 2D coordinate that defaults to the origin; Clone returns a separate copy.
 */
using Geometry.Core.Calc;

namespace Geometry.Core.Model
{
	public class Point
	{
		public Point(double x = 0.0, double y = 0.0)
		{
			X = x;
			Y = y;
		}

		public double X { get; set; }

		public double Y { get; set; }

		public Point Clone()
		{
			return new Point(X, Y);
		}
	}
}
