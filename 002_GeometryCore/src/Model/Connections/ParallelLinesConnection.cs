/*
 * Keeps one line parallel to another at a fixed signed offset: Objects[0] is the dependent line
 * and Objects[1] is the reference. RecalcMetrics projects the dependent line's ends onto the
 * reference and stores each foot as a ratio along it, plus the perpendicular distance. Recalc puts
 * the ends back at those ratios and shifts them by the distance along the reference's normal.
 */
using Geometry.Core.Calc;
using System;

namespace Geometry.Core.Model.Connections
{
	public class ParallelLinesConnection : GraphObjectConnection
	{
		public ParallelLinesConnection () : 
			base (GraphObjectConnectionType.ParallelLines)
		{

		}

		public double getStartRatio ()
		{
			return mdStartRatio;
		}

		public void setStartRatio ( double adValue )
		{
			mdStartRatio = adValue;
		}

		public double getEndRatio ()
		{
			return mdEndRatio;
		}

		public void setEndRatio ( double adValue )
		{
			mdEndRatio = adValue;
		}

		public double getDistance ()
		{
			return mdDistance;
		}

		public void setDistance ( double adValue )
		{
			mdDistance = adValue;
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

		public override void RecalcMetrics ()
		{
			base.RecalcMetrics ();
			LineGraphObject line1 = Objects[0] as LineGraphObject;
			LineGraphObject line2 = Objects[1] as LineGraphObject;

			// Each foot is found by intersecting the reference with its normal through the
			// endpoint.
			Point p1 = getProjection (line1.Start, line2);
			Point p2 = getProjection (line1.End, line2);

			// Calc ratios to retain the position of line1 on line2
			mdStartRatio = GeometryTools.linePointRatio (p1, line2);
			mdEndRatio = GeometryTools.linePointRatio (p2, line2);

			// Calc distance between line1 and line2
			mdDistance = GeometryTools.distance (p1.X, p1.Y, line1.Start.X, line1.Start.Y);

			// Fix distance sign
			double a = GeometryTools.calcSegmentAngle2 (line2.Start, line2.End);

			// a is now the direction of the reference's normal, which is the direction Recalc
			// shifts along.
			a -= (MathNet.Numerics.Constants.Pi / 2);

			// When the normal is vertical, cos(a) is zero and an X test cannot tell the sides
			// apart, so the Y coordinate is tested instead.
			if (!GeometryTools.compareNumbers (Math.Abs (a), MathNet.Numerics.Constants.Pi / 2) &&
				!GeometryTools.compareNumbers (Math.Abs (a), 3 * MathNet.Numerics.Constants.Pi / 2))
			{
				// If the start lies on the negative side of the normal, the sign is flipped, so
				// that p1 plus the distance along the normal lands on the start in Recalc.
				if (GeometryTools.compareNumbers (line1.Start.X, p1.X - mdDistance * Math.Cos (a)))
					mdDistance = -mdDistance;
			}
			else
			{
				if (GeometryTools.compareNumbers (line1.Start.Y, p1.Y - mdDistance * Math.Sin (a)))
					mdDistance = -mdDistance;
			}
		}

		public override void Recalc ( GraphObject aChangedObject )
		{
			LineGraphObject line1 = Objects[0] as LineGraphObject;
			LineGraphObject line2 = Objects[1] as LineGraphObject;

			Point p1 = GeometryTools.linePointFromRatio (line2, mdStartRatio);
			Point p2 = GeometryTools.linePointFromRatio (line2, mdEndRatio);

			double a = GeometryTools.calcSegmentAngle2 (line2.Start, line2.End);

			a -= (MathNet.Numerics.Constants.Pi / 2);

			// Move line1
			line1.Start.X = p1.X + mdDistance * Math.Cos (a);
			line1.Start.Y = p1.Y + mdDistance * Math.Sin (a);
			line1.End.X = p2.X + mdDistance * Math.Cos (a);
			line1.End.Y = p2.Y + mdDistance * Math.Sin (a);

			// The dependent line is not committed again here when it is the object that changed.
			if (aChangedObject != line1)
				line1.CommitChanges ();
		}

		private Point getProjection(PointGraphObject aPoint, LineGraphObject aLine)
		{
			LineEquation eq1 = GeometryTools.lineEquationPoints (aLine.Start, aLine.End);
			LineEquation eq2 = GeometryTools.normalEquation (eq1, aPoint.X, aPoint.Y);

			return GeometryTools.lineIntersection (eq1, eq2);
		}

		private double							mdStartRatio;
		private double							mdEndRatio;
		private double							mdDistance;
	}
}
