/*
 * Keeps one line perpendicular to another: Objects[0] is the dependent line and Objects[1] is the
 * reference. RecalcMetrics stores where the lines cross as a ratio along the reference, plus a
 * signed distance from that crossing to each end of the dependent line. Recalc rebuilds both ends
 * along the reference's normal from these values.
 */
using Geometry.Core.Calc;
using System;

namespace Geometry.Core.Model.Connections
{
	public class PerpendicularLinesConnection : GraphObjectConnection
	{
		public PerpendicularLinesConnection () : 
			base (GraphObjectConnectionType.PerpendicularLines)
		{

		}

		public double getIntersectionRatio ()
		{
			return mdIntersectionRatio;
		}

		public void setIntersectionRatio ( double adValue )
		{
			mdIntersectionRatio = adValue;
		}

		public double getStartDistance ()
		{
			return mdStartDistance;
		}

		public void setStartDistance ( double adValue )
		{
			mdStartDistance = adValue;
		}

		public double getEndDistance ()
		{
			return mdEndDistance;
		}

		public void setEndDistance ( double adValue )
		{
			mdEndDistance = adValue;
		}

		public override void RecalcMetrics ()
		{
			base.RecalcMetrics ();
			LineGraphObject line1 = Objects[0] as LineGraphObject;
			LineGraphObject line2 = Objects[1] as LineGraphObject;

			Point p = GeometryTools.lineObjectIntersection (line1, line2);
			// Lines that do not cross leave the previous metrics in place.
			if (p == null)
				return;

			setIntersectionRatio (GeometryTools.linePointRatio (p, line2));
			mdStartDistance = GeometryTools.distance (p.X, p.Y, line1.Start.X, line1.Start.Y);
			mdEndDistance = GeometryTools.distance (p.X, p.Y, line1.End.X, line1.End.Y);

			// Distance sign fix for start point
			double a = GeometryTools.calcSegmentAngle2 (line2.Start, line2.End);
			// A reference at angle 0 or π has a vertical normal, so the Y test is used. For
			// example, a reference from (0,0) to (10,0) and a dependent line from (5,-2) to (5,3)
			// cross at (5,0), with a normal angle of -π/2. The start distance stays 2, because 0 +
			// 2·sin(-π/2) = -2. The end distance 3 becomes -3, so that 0 - 3·sin(-π/2) = 3.
			if (!GeometryTools.compareNumbers (a, 0.0) &&
				!GeometryTools.compareNumbers (a, MathNet.Numerics.Constants.Pi))
			{
				if (GeometryTools.compareNumbers (line1.Start.X, p.X - mdStartDistance * Math.Cos(a - MathNet.Numerics.Constants.Pi / 2)))
					mdStartDistance = -mdStartDistance;

				if (GeometryTools.compareNumbers (line1.End.X, p.X - mdEndDistance * Math.Cos(a - MathNet.Numerics.Constants.Pi / 2)))
					mdEndDistance = -mdEndDistance;
			}
			else
			{
				if (GeometryTools.compareNumbers (line1.Start.Y, p.Y - mdStartDistance * Math.Sin(a - MathNet.Numerics.Constants.Pi / 2)))
					mdStartDistance = -mdStartDistance;

				if (GeometryTools.compareNumbers (line1.End.Y, p.Y - mdEndDistance * Math.Sin (a - MathNet.Numerics.Constants.Pi / 2)))
					mdEndDistance = -mdEndDistance;
			}
		}

		public override bool IsEmpty
		{
			get { return Objects.Count < 2; }
		}

		public override bool IsSnappingConnection ( GraphObject aObj1, GraphObject aObj2 )
		{
			return false;
		}

		public override bool IsDependentObject ( GraphObject aObject )
		{
			return (aObject == Objects[0]);
		}

		public override void Recalc ( GraphObject aChangedObject )
		{
			LineGraphObject line1 = Objects[0] as LineGraphObject;
			LineGraphObject line2 = Objects[1] as LineGraphObject;

			Point p = GeometryTools.linePointFromRatio (line2, getIntersectionRatio ());
			double xp = p.X;
			double yp = p.Y;
			double a = GeometryTools.calcSegmentAngle2 (line2.Start, line2.End);

			double angle = a - MathNet.Numerics.Constants.Pi / 2;
			line1.Start.X = xp + mdStartDistance * Math.Cos(angle);
			line1.Start.Y = yp + mdStartDistance * Math.Sin(angle);
			line1.End.X = xp + mdEndDistance * Math.Cos(angle);
			line1.End.Y = yp + mdEndDistance * Math.Sin(angle);

			// The dependent line is not committed again here when it is the object that changed.
			if (aChangedObject != line1)
				line1.CommitChanges ();
		}

		private double						mdIntersectionRatio;
		private double						mdStartDistance;
		private double						mdEndDistance;
	}
}
