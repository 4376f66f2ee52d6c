/*
 * Represents y = a/(x + b) + c, with every coefficient zero by default. It also provides the
 * inverse x = a/(y − c) − b and line intersections.
 */
using System.Collections.Generic;

using Geometry.Core.Calc;

namespace Geometry.Core.Model
{
	public class PlainHyperbolaEquation : PlaneCurveEquation
	{
		public PlainHyperbolaEquation()
		{
			a = 0;
			b = 0;
			c = 0;
		}

		public double a { get; set; }
		public double b { get; set; }
		public double c { get; set; }

		public double Evaluate(double x)
		{
			return a / (x + b) + c;
		}

		public double EvaluateReverse(double y)
		{
			return a / (y - c) - b;
		}

		public override bool ContainsPoint(double x, double y)
		{
			return GeometryTools.compareNumbers(y, Evaluate(x));
		}

		public override Dictionary<string, double> SaveToDictionary()
		{
			return new Dictionary<string, double>
			{
				{"a", a},
				{"b", b},
				{"c", c},
			};
		}
		
		public override void LoadFromDictionary(Dictionary<string, double> _params)
		{
			a = _params["a"];
			b = _params["b"];
			c = _params["c"];
		}

		/// <summary>
		/// For y = K·x + B, clearing the denominator gives K·x² + (K·b + B − c)·x + (B·b − c·b − a)
		/// = 0. A vertical line x = B meets the curve once, unless B equals −b (the vertical
		/// asymptote), in which case null is returned.
		/// </summary>
		public override List<Point> LineIntersections(LineEquation line)
		{
			List<Point> points = null;
			if (!line.IsVertical)
			{
				var result = GeometryTools.solveQuadraticEquation(
					line.K,
					line.K * b + line.B - c,
					-a + b * line.B - c * b);
				if (result != null)
				{
					points = new List<Point>();
					if (result != null)
					{
						foreach (var item in result)
						{
							points.Add(new Point(item, line.K * item + line.B));
						}
					}
				}
			}
			else if (!GeometryTools.compareNumbers(line.B, -b))
			{
				points = new List<Point>();
				points.Add(new Point(line.B, a / (line.B + b) + c));
			}
			return points;
		}
	}
}
