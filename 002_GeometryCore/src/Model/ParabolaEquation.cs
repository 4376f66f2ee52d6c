/*
 * Represents y = a·x² + b·x + c, with y = x² as the default, and derives the focal distance,
 * vertex, focus and directrix from the coefficients. MoveVertex works the other way, setting the
 * coefficients from a vertex and a focal distance. The coefficients round-trip through a
 * dictionary keyed "a", "b" and "c".
 */
using System.Collections.Generic;

using Geometry.Core.Calc;

namespace Geometry.Core.Model
{
	public class ParabolaEquation : PlaneCurveEquation
	{

		public ParabolaEquation()
		{
			a = 1;
			b = 0;
			c = 0;
		}

		public double a { get; set; }
		public double b { get; set; }
		public double c { get; set; }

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

		public Point Focus
		{
			get
			{
				var lDist = FocusDistance;
				var lVertex = Vertex;
				return new Point(lVertex.X, lVertex.Y + lDist);
			}
		}

		/// <summary>
		/// With p = 1/(4a), the vertex x is -2pb (that is, -b/(2a)) and y is c - x²/(4p). Example
		/// a=1, b=-2, c=3: p=0.25, vertex (1,2), focus (1,2.25), directrix y=1.75. When a is zero
		/// by compareNumbers, the vertex falls back to (0,0).
		/// </summary>
		public Point Vertex
		{
			get
			{
				var lFocusDistance = FocusDistance;
				double ldVertexX = -2 * lFocusDistance * b;
				if (GeometryTools.compareNumbers(lFocusDistance, 0))
				{
					return new Point(0, 0);
				}
				return new Point(ldVertexX, c - ldVertexX * ldVertexX / (4 * lFocusDistance));
			}
		}

		/// <summary>
		/// Inverse of Vertex: a = 1/(4f), b = -x/(2f), c = y + x²/(4f). adFocus must be nonzero.
		/// </summary>
		public void MoveVertex(double adNewX, double adNewY, double adFocus)
		{
			a = 1 / (4 * adFocus);
			b = adNewX / (-2 * adFocus);
			c = adNewY + adNewX * adNewX / (4 * adFocus);
		}

		public double FocusDistance
		{
			get { return GeometryTools.compareNumbers(a, 0) ? 0 : 1 / (4 * a); }
		}

		public double Directrix
		{
			get
			{
				var lFocusDistance = FocusDistance;
				return Vertex.Y - lFocusDistance;
			}
		}

		public double Evaluate(double x)
		{
			return a * x * x + b * x + c;
		}

		public override bool ContainsPoint(double x, double y)
		{
			return GeometryTools.compareNumbers(y, Evaluate(x));
		}

		/// <summary>
		/// A vertical line carries its x in B and meets the curve once. Otherwise the roots of a·x²
		/// + (b−K)·x + (c−B) = 0 are used, and null, not an empty list, is returned when the solver
		/// returns null.
		/// </summary>
		public override List<Point> LineIntersections(LineEquation line)
		{
			double x = 0;
			List<Point> points = null;
			if (line.IsVertical)
			{
				x = line.B;
				points = new List<Point>();
				points.Add(new Point(x, Evaluate(x)));
			}
			else
			{
				var result = GeometryTools.solveQuadraticEquation(a, b - line.K, c - line.B);
				if (result != null)
				{
					points = new List<Point>();
					if (result != null)
					{
						foreach (var item in result)
						{
							points.Add(new Point(item, Evaluate(item)));
						}
					}
				}
			}
			return points;
		}
	}
}
