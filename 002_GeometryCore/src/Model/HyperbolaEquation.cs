/*
 * Represents the hyperbola x²/a² − y²/b² = 1 and supplies its intersections with lines, point
 * membership, eccentricity, asymptote angle and directrix position. HyperbolaGraphObject places
 * its foci, directrices and asymptotes from these values.
 */
using System;
using System.Collections.Generic;
using Geometry.Core.Calc;

namespace Geometry.Core.Model
{
	public class HyperbolaEquation : PlaneCurveEquation
	{
		public HyperbolaEquation()
		{
			a = 1;
			b = 0;
		}

		public double a
		{get; set;}

		public double b
		{get; set;}

		public override Dictionary<string, double> SaveToDictionary()
		{
			return new Dictionary<string, double>
			{
				{ "a", a },
				{ "b", b },
			};
		}

		/// <summary>
		/// Both keys must be present, or the dictionary indexer throws.
		/// </summary>
		public override void LoadFromDictionary(Dictionary<string, double> _params)
		{
			a = _params["a"];
			b = _params["b"];
		}

		/// <summary>
		/// Returns null when there is no intersection.
		/// </summary>
		public override List<Point> LineIntersections(LineEquation line)
		{
			List<Point> pt = null;
			double a2 = a * a;

			if (line.IsVertical)
			{
				// For the vertical line x = B, points exist only when |B| > |a|, and |B| = |a|
				// counts as no intersection. a = 3, b = 4 and B = 6 give y = ±4√3.
				if (Math.Abs(line.B) > Math.Abs(a))
				{
					pt = new List<Point>();
					double y = b * Math.Sqrt(line.B * line.B / a2 - 1);
					pt.Add(new Point(line.B, y));
					pt.Add(new Point(line.B, -y));
				}
			}
			else
			{
				double b2 = b * b;
				// Substituting y = Kx + B gives (1/a² − K²/b²)x² − (2KB/b²)x − B²/b² − 1 = 0.
				List<double> x = GeometryTools.solveQuadraticEquation(1 / a2 - line.K * line.K / b2, -2 * line.K * line.B / b2, -line.B * line.B / b2 - 1);
				if (x != null)
				{
					pt = new List<Point>();
					foreach (double x1 in x)
						pt.Add(new Point(x1, line.K * x1 + line.B));
				}
			}
			return pt;
		}

		public override bool ContainsPoint(double x, double y)
		{
			return GeometryTools.compareNumbers(x * x / (a * a) - y * y / (b * b), 1);
		}

		/// <summary>
		/// Example: a = 3, b = 4 gives sqrt(1 + 16/9) = 5/3.
		/// </summary>
		public double getEccentricity()
		{
			return Math.Sqrt(1 + b * b / (a * a));
		}

		public double getAsymptoteAngle()
		{
			// In radians. For a = 3, b = 4 it is acos(0.6) ≈ 53.13°, whose tangent is b/a.
			return Math.Acos(1 / getEccentricity());
		}

		public double getDirectrixLocation()
		{
			return a / getEccentricity();
		}
	}
}
