/*
 * Holds the helpers that all the vertex connections share. Objects[0] is always the dependent
 * point. moveVertex moves a point and also drags a circle's radius point when the point belongs to
 * a circle. For a point on a line whose angle is fixed by a connection,
 * recalcIntersectionSnappingOptions records which crossing of that line the point sits on.
 * movePointToIntersection later moves the point back to that crossing.
 */
using System;
using System.Collections.Generic;
namespace Geometry.Core.Model.Connections
{
	public class VertexConnectionBase : GraphObjectConnection
	{
		/// <summary>
		/// Index of the crossing chosen by recalcIntersectionSnappingOptions. Subclasses that never
		/// call it leave it at 0.
		/// </summary>
		private int miIndex;
		public VertexConnectionBase(GraphObjectConnectionType aType) : base(aType)
		{
		}
		protected void moveVertex(PointGraphObject aVertex, double x, double y)
		{
			if (aVertex.Owner != null && aVertex.Owner.Type == GraphObjectType.Circle)
			{
				// When the vertex belongs to a circle, the radius point is moved to stay radius
				// away from (x, y) in the same direction it had from the Center. That direction is
				// read before the vertex moves.
				CircleGraphObject circleGraphObject = (aVertex.Owner is CircleGraphObject) ? ((CircleGraphObject)aVertex.Owner) : null;
				double radius = circleGraphObject.Radius;
				double angle = Geometry.Core.Calc.GeometryTools.calcSegmentAngle2(circleGraphObject.Center, circleGraphObject.RadiusPoint);
				circleGraphObject.RadiusPoint.X = x + radius * System.Math.Cos(angle);
				circleGraphObject.RadiusPoint.Y = y + radius * System.Math.Sin(angle);
			}
			aVertex.X = x;
			aVertex.Y = y;
		}
		protected bool isIntersectionSnapping(PointGraphObject aVertex)
		{
			LineGraphObject lineGraphObject = (aVertex.Owner is LineGraphObject) ? ((LineGraphObject)aVertex.Owner) : null;
			return lineGraphObject != null && lineGraphObject.IsAngleFixedByConnection;
		}
		public override bool IsDependentObject(GraphObject aObject)
		{
			return aObject == base.Objects[0];
		}
		protected void recalcIntersectionSnappingOptions(PointGraphObject aPoint, GraphObject aObject)
		{
			// Reset to 0 so a point that matches no crossing still uses the first one.
			this.miIndex = 0;
			if (this.isIntersectionSnapping(aPoint))
			{
				LineGraphObject lineGraphObject = (aPoint.Owner is LineGraphObject) ? ((LineGraphObject)aPoint.Owner) : null;
				if (lineGraphObject != null)
				{
					List<Point> intersections = Geometry.Core.Calc.GeometryTools.getIntersections(lineGraphObject, aObject, false);
					if (intersections != null)
					{
						for (int i = 0; i < intersections.Count; i++)
						{
							if (Geometry.Core.Calc.GeometryTools.comparePoints(aPoint.X, aPoint.Y, intersections[i].X, intersections[i].Y))
							{
								this.miIndex = i;
								break;
							}
						}
					}
				}
			}
		}
		protected void movePointToIntersection(PointGraphObject aPoint, GraphObject aObject)
		{
			LineGraphObject lineGraphObject = (aPoint.Owner is LineGraphObject) ? ((LineGraphObject)aPoint.Owner) : null;
			if (lineGraphObject != null)
			{
				List<Point> list = null;
				if (aObject is PointGraphObject)
				{
					// For a point target, the only possible crossing is the point itself, and only
					// if it lies on the line.
					PointGraphObject aPoint2 = (aObject is PointGraphObject) ? ((PointGraphObject)aObject) : null;
					if (Geometry.Core.Calc.GeometryTools.isLinePoint(aPoint2, lineGraphObject))
					{
						list = new List<Point>();
						list.Add(new Point(aPoint2.X, aPoint2.Y));
					}
				}
				else
				{
					list = Geometry.Core.Calc.GeometryTools.getIntersections(lineGraphObject, aObject, false);
				}
				// Moves only if the stored index still exists and the chosen crossing lies on the
				// target object; otherwise the point stays put.
				if (list != null && this.miIndex < list.Count && Geometry.Core.Calc.GeometryTools.doesPointBelongToObject(list[this.miIndex].X, list[this.miIndex].Y, aObject))
				{
					this.moveVertex(aPoint, list[this.miIndex].X, list[this.miIndex].Y);
				}
			}
		}
	}
}
