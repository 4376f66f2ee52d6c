/*
 * Base equation whose defaults do nothing: no parameters to save or load, null for line
 * intersections, and false for every point.
 */
using System.Collections.Generic;

using Geometry.Core.Calc;

namespace Geometry.Core.Model
{
	public class PlaneCurveEquation
	{
		public PlaneCurveEquation()
		{
		}

		public virtual Dictionary<string, double> SaveToDictionary()
		{
			return null;
		}
		
		public virtual void LoadFromDictionary(Dictionary<string , double> _params)
		{
		}
		
		public virtual List<Point> LineIntersections(LineEquation line)
		{
			return null;
		}

		public virtual bool ContainsPoint(double x, double y)
		{
			return false;
		}
	}
}
