/*
 * Keeps a metric label in place next to another object: Objects[0] is the label and Objects[1] is
 * the object it describes. RecalcMetrics reads the label's current Origin and stores an angle and
 * a distance, plus a ratio along the line when the target is a line. Recalc later applies these
 * values to the moved object so the label follows it. getProperties and setProperties expose the
 * same values as a dictionary keyed by name, so RecalcMetrics or setProperties has to run before
 * Recalc can give a meaningful position.
 */
using Geometry.Core.Calc;
using System;
using System.Collections.Generic;

namespace Geometry.Core.Model.Connections
{
	public class MetricLabelConnection : GraphObjectConnection
	{
		public MetricLabelConnection () : 
			base (GraphObjectConnectionType.MetricLabel)
		{

		}

		public override bool IsEmpty
		{
			get { return Objects.Count < 2; }
		}

		public override bool IsDependentObject ( GraphObject aObject )
		{
			// The label is always the dependent object; the other object is a master.
			return (aObject == Objects[0]);
		}

		public override bool BreakAutomatically
		{
			get { return false; }
		}

		/// <summary>
		/// CommitChanges runs only when the count reaches exactly two, that is, when the target
		/// joins after the label.
		/// </summary>
		public override void AddObject ( GraphObject aObject )
		{
			// Add object
			base.AddObject (aObject);

			// Perform commit changes for metric label object only when both objects are added in a connection list.
			if (Objects.Count == 2)
				Objects[0].CommitChanges ();
		}

		public Point getProjection ()
		{
			return mProjection;
		}

		/// <summary>
		/// sideIndex is held as a double here and is cast back to int by setProperties; mProjection
		/// is not included.
		/// </summary>
		public Dictionary<string, double> getProperties ()
		{
			Dictionary<string, double> rslt = new Dictionary<string, double> ();

			rslt["angle"] = mdAngle;
			rslt["distance"] = mdDistance;
			rslt["lineRatio"] = mdLineRatio;
			rslt["sideIndex"] = miSideIndex;

			return rslt;
		}

		/// <summary>
		/// All four keys must be present; a missing key makes the Dictionary indexer throw, and any
		/// fields already assigned stay changed.
		/// </summary>
		public void setProperties ( Dictionary<string, double> aValue )
		{
			mdAngle = aValue["angle"];
			mdDistance = aValue["distance"];
			mdLineRatio = aValue["lineRatio"];
			miSideIndex = (int) aValue["sideIndex"];
		}

		/// <summary>
		/// Each target type is measured from its own anchor: the projection onto a line, the circle
		/// centre, the point itself, the ellipse centre, the nearest polygon side, the parabola
		/// focus, the arc RadiusPoint or the AnglePoint. Any other type leaves the stored values
		/// unchanged.
		/// </summary>
		public override void RecalcMetrics ()
		{
			MetricLabelGraphObject metrics = Objects[0] as MetricLabelGraphObject;
			GraphObject obj = Objects[1];
			if (obj is LineGraphObject)
			{
				LineGraphObject line = obj as LineGraphObject;
				recalcMetricsForLine (metrics, line);
			}
			else if (obj is CircleGraphObject)
			{
				CircleGraphObject circle = obj as CircleGraphObject;

				mdAngle = GeometryTools.calcSegmentAngle2 (circle.Center, metrics.Origin);
				// The distance is measured from the circle's edge, not its centre. With radius 5
				// and the label 7 from the centre, it is 2; if Recalc later sees radius 10, it
				// places the label 12 from the centre.
				mdDistance = GeometryTools.pointDistance (circle.Center, metrics.Origin) - circle.Radius;
				mdLineRatio = 0.0;
				// The projection is the point on the circle in the direction of the label.
				mProjection = new Point (circle.Center.X + circle.Radius * Math.Cos (mdAngle), circle.Center.Y + circle.Radius * Math.Sin (mdAngle));
			}
			else if (obj is PointGraphObject)
			{
				PointGraphObject point = obj as PointGraphObject;

				mdAngle = GeometryTools.calcSegmentAngle2 (point, metrics.Origin);
				mdDistance = GeometryTools.pointDistance (point, metrics.Origin);
			}
			else if (obj is EllipseGraphObject)
			{
				EllipseGraphObject ellipse = obj as EllipseGraphObject;

				mdAngle = GeometryTools.calcSegmentAngle2 (ellipse.Center, metrics.Origin);
				mdDistance = GeometryTools.pointDistance (ellipse.Center, metrics.Origin);
			}
			else if (obj is PolygonGraphObject)
			{
				PolygonGraphObject polygon = obj as PolygonGraphObject;
				double dDist = 0.0;
				// Picks the side whose closest point lies nearest the label, and keeps its index
				// so Recalc uses the same side. A polygon with no sides leaves the index at -1 and
				// the metrics unchanged.
				miSideIndex = -1;
				for (int i = 0; i < polygon.Sides.Count; i++)
				{
					LineGraphObject line = polygon.Sides[i];
					Point proj = GeometryTools.snapPointToLine (new Point (line.Start.X, line.Start.Y),
																new Point (line.End.X, line.End.Y),
																metrics.Origin.X,
																metrics.Origin.Y,
																0.0, false, false);

					double d = GeometryTools.distance (proj.X, proj.Y, metrics.Origin.X, metrics.Origin.Y);

					if (miSideIndex < 0 || d < dDist)
					{
						miSideIndex = i;
						dDist = d;
					}
				}

				if (miSideIndex >= 0)
					recalcMetricsForLine (metrics, polygon.Sides[miSideIndex]);
			}
			else if (obj is ParabolaGraphObject)
			{
				ParabolaGraphObject parabola = obj as ParabolaGraphObject;
				mdAngle = GeometryTools.calcSegmentAngle2 (parabola.Focus, metrics.Origin);
				mdDistance = GeometryTools.pointDistance (parabola.Focus, metrics.Origin);
			}
			else if (obj is ArcGraphObject)
			{
				ArcGraphObject arc = (ArcGraphObject) obj;
				mdAngle = GeometryTools.calcSegmentAngle2 (arc.RadiusPoint, metrics.Origin);
				mdDistance = GeometryTools.pointDistance (arc.RadiusPoint, metrics.Origin);
			}
			else if (obj is AngleGraphObject)
			{
				AngleGraphObject angle = (AngleGraphObject) obj;
				mdAngle = GeometryTools.calcSegmentAngle2 (angle.AnglePoint, metrics.Origin);
				mdDistance = GeometryTools.pointDistance (angle.AnglePoint, metrics.Origin);
			}
		}

		private void recalcMetricsForLine ( MetricLabelGraphObject label, LineGraphObject line )
		{
			Point proj = GeometryTools.snapPointToLine (new Point (line.Start.X, line.Start.Y),
														new Point (line.End.X, line.End.Y),
														label.Origin.X,
														label.Origin.Y,
														0.0, false, false);
			// The angle is stored relative to the line's direction, so when the line rotates the
			// label turns with it around the projected point.
			mdLineRatio = GeometryTools.linePointRatio(proj, line);

			mdAngle = GeometryTools.calcSegmentAngle (proj.X, proj.Y, label.Origin.X, label.Origin.Y) -
					  GeometryTools.calcSegmentAngle2 (line.Start, line.End);

			mProjection = proj.Clone ();

			mdDistance = GeometryTools.distance (proj.X, proj.Y, label.Origin.X, label.Origin.Y);
			// When the label lies on the line, the angle from the projection to the label has no
			// meaning, so a fixed offset of -π/2 from the line direction is used instead.
			if (GeometryTools.compareNumbers (mdDistance, 0.0))
				mdAngle = MathNet.Numerics.Constants.Pi / -2.0;
		}

		public override void Recalc ( GraphObject aChangedObject )
		{
			MetricLabelGraphObject label = Objects[0] as MetricLabelGraphObject;
			GraphObject obj = Objects[1];

			// Recalc if the label or the object changed
			if (obj == aChangedObject || aChangedObject == null)
			{
				if (obj is LineGraphObject)
				{
					LineGraphObject line = obj as LineGraphObject;
					recalcForLine (label, line);
				}
				else if (obj is PointGraphObject)
				{
					PointGraphObject point = obj as PointGraphObject;

					label.Origin.X = point.X + mdDistance * Math.Cos (mdAngle);
					label.Origin.Y = point.Y + mdDistance * Math.Sin (mdAngle);
				}
				else if (obj is CircleGraphObject)
				{
					CircleGraphObject circle = obj as CircleGraphObject;

					// Adds the stored gap to the current radius, which keeps the label at the same
					// distance from the circle's edge.
					double r = circle.Radius + mdDistance;
					label.Origin.X = circle.Center.X + r * Math.Cos (mdAngle);
					label.Origin.Y = circle.Center.Y + r * Math.Sin (mdAngle);

					mProjection = new Point (circle.Center.X + circle.Radius * Math.Cos (mdAngle), circle.Center.Y + circle.Radius * Math.Sin (mdAngle));
				}
				else if (obj is PolygonGraphObject)
				{
					PolygonGraphObject polygon = obj as PolygonGraphObject;

					// The stored side index may be out of range if the polygon now has fewer
					// sides; in that case the label keeps its position.
					if (miSideIndex >= 0 &&
						miSideIndex < polygon.Sides.Count)
					{
						LineGraphObject side = polygon.Sides[miSideIndex];
						recalcForLine (label, side);
					}
				}
				else if (obj is ParabolaGraphObject)
				{
					ParabolaGraphObject parabola = obj as ParabolaGraphObject;
					label.Origin.X = parabola.Focus.X + mdDistance * Math.Cos (mdAngle);
					label.Origin.Y = parabola.Focus.Y + mdDistance * Math.Sin (mdAngle);
				}
				else if (obj is ArcGraphObject)
				{
					ArcGraphObject arc = (ArcGraphObject) obj;
					label.Origin.X = arc.RadiusPoint.X + mdDistance * Math.Cos (mdAngle);
					label.Origin.Y = arc.RadiusPoint.Y + mdDistance * Math.Sin (mdAngle);
				}
				else if (obj is EllipseGraphObject)
				{
					EllipseGraphObject ellipse = obj as EllipseGraphObject;
					label.Origin.X = ellipse.Center.X + mdDistance * Math.Cos (mdAngle);
					label.Origin.Y = ellipse.Center.Y + mdDistance * Math.Sin (mdAngle);
				}
				else if (obj is AngleGraphObject)
				{
					AngleGraphObject angle = obj as AngleGraphObject;
					label.Origin.X = angle.AnglePoint.X + mdDistance * Math.Cos (mdAngle);
					label.Origin.Y = angle.AnglePoint.Y + mdDistance * Math.Sin (mdAngle);
				}

				// The label is committed for every target type, even when no branch matched.
				label.CommitChanges ();
			}
		}

		private void recalcForLine ( MetricLabelGraphObject label, LineGraphObject line )
		{
			// Undoes recalcMetricsForLine: it rebuilds the projection from the stored ratio and
			// applies the stored angle to the line's current direction.
			Point proj = GeometryTools.linePointFromRatio (line, mdLineRatio);
			double a = mdAngle + GeometryTools.calcSegmentAngle2 (line.Start, line.End);

			label.Origin.X = proj.X + mdDistance * Math.Cos (a);
			label.Origin.Y = proj.Y + mdDistance * Math.Sin (a);
			mProjection = proj.Clone ();
		}

		private double				mdAngle;
		private double				mdDistance;
		private double				mdLineRatio;
		private int					miSideIndex;
		private Point				mProjection = new Point (0.0, 0.0);
	}
}
