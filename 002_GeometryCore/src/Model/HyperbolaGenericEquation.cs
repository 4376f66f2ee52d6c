/*
 * Intersects lines with the conic xa·x² + xb·x + ya·y² + yb·y + c = 0, whose coefficients are
 * public fields that the constructor leaves at zero.
 */
using System.Collections.Generic;
using Geometry.Core.Calc;

namespace Geometry.Core.Model
{
	public class HyperbolaGenericEquation : PlaneCurveEquation
	{
		public HyperbolaGenericEquation()
		{
		}

		public double c;
		public double xa;
		public double xb;
		public double ya;
		public double yb;

		public override List<Point> LineIntersections(LineEquation line)
		{
			List<Point> pt = null;

			List<double> x = null;
			double k = 0;
			if (line.IsVertical)
			{
				k = line.B;
				// For the vertical line x = k, the quadratic is in y: ya·y² + yb·y + (c + xa·k² +
				// xb·k) = 0.
				x = GeometryTools.solveQuadraticEquation(ya, yb, c + xa * k * k + xb * k);
				if (x != null)
				{
					pt = new List<Point>();
					foreach (double t in x)
						pt.Add(new Point(k, t));
				}
			} else
			{
				// Substituting y = Kx + B and collecting powers of x gives these three
				// coefficients. When there is no solution, the result stays null.
				x = GeometryTools.solveQuadraticEquation(
					xa + ya * line.K * line.K,
					xb + 2 * line.K * line.B * ya + yb * line.K,
					c + yb * line.B + ya * line.B * line.B);
				if (x != null)
				{
					pt = new List<Point>();
					foreach (double t in x)
						pt.Add(new Point(t, line.K * t + line.B));
				}
			}
			return pt;
		}
	}
}
