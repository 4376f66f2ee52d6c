using System;
using System.Collections.Generic;
using Geometry.Core.Transformations;
using Common.Core;
using Geometry.Core.Model;
using Geometry.Core.Painters;
using Geometry.Core.Calc;


namespace Geometry.Core.Controllers
{
	/// <summary>
	/// Resizes and turns a regular polygon by dragging one vertex while the previous vertex stays
	/// fixed.
	/// </summary>
	public class RegularPolygonMoveController: PolygonMoveController
	{
		private double mdAngle;
		private int miFixedPointIdx;


		public RegularPolygonMoveController()
			: base(GraphObjectType.Polygon)
		{
			this.mType = GraphObjectType.RegularPolygon;
		}

		
		protected override List<PointGraphObject> getPoints(GraphObject aObject)
		{
			List<PointGraphObject> points = base.getPoints(aObject);
			RegularPolygonGraphObject regPoly = aObject as RegularPolygonGraphObject;

			points.Add(regPoly.Origin);
			points.Add(regPoly.Center);

			return points;
		}


		protected override bool hitTestPoint(PointGraphObject aPoint, double adX, double adY, Point aObjectPoint)
		{
			// normal polygon move controller attaches its eventhandlers to all vertices
			// of the polygon. For a regular polygon, some points should be ignored.

			// get the real type of the polygon to determine the ignored vertices
			RegularPolygonGraphObject poly = aPoint.Owner as RegularPolygonGraphObject;

			if(poly != null)
			{
				if(poly.Center == aPoint || poly.Origin == aPoint)
				{
					return false;
				}
			}

			return base.hitTestPoint(aPoint, adX, adY, aObjectPoint);
		}


		#region Touch event handling
		protected override void startDragging(CommonTouchSequence aEvent)
		{
			base.startDragging(aEvent);

			if (this.mObject != null && this.getHitPoint() != null)
			{
				RegularPolygonGraphObject poly = this.getPolygon() as RegularPolygonGraphObject;
				// The fixed vertex is the one before the hit vertex, wrapping around; for vertex 0
				// in a hexagon it is vertex 5.
				int index = poly.Vertices.IndexOf(this.getHitPoint() as VertexGraphObject);

				if (index >= 0)
				{
					index--;

					if (index < 0)
					{
						index = poly.VertexCount - 1;
					}

					this.miFixedPointIdx = index;
				}

				// Angle offset between the dragged vertex and the origin, measured at the center,
				// so the origin can be rebuilt after the drag.
				this.mdAngle = GeometryTools.calcSegmentAngle2(poly.Center, this.getHitPoint()) - GeometryTools.calcSegmentAngle2(poly.Center, poly.Origin);

				poly.IsUnderConstruction = true;
			}
		}


		protected override void dragPointTo(double adLogicalX, double adLogicalY)
		{
			base.dragPointTo(adLogicalX, adLogicalY);

			if(this.getHitPoint() != null)
			{
				RegularPolygonGraphObject poly = this.getPolygon() as RegularPolygonGraphObject;

				// Center and vertices are recomputed from the fixed side first; the origin is then
				// placed using the updated center.
				GeometryTools.recalcRegularPolygonBySide(poly.VertexCount, poly.Center, poly.Vertices[this.miFixedPointIdx], this.getHitPoint());

				// angle between the new position of the dragged point and the center point
				double angle = GeometryTools.calcSegmentAngle2(poly.Center, this.getHitPoint());

				// subtract the angle  between the original position of the point to move and the center point.
				angle -= this.mdAngle;

				double centerPointDistance = GeometryTools.pointDistance(poly.Center, this.getHitPoint());

				// The origin keeps its angular offset from the dragged vertex and the same
				// distance to the center.
				poly.Origin.X = poly.Center.X + centerPointDistance * Math.Cos(angle);
				poly.Origin.Y = poly.Center.Y + centerPointDistance * Math.Sin(angle);

				poly.CommitChanges();
			}
		}
		#endregion
		#region Point snapping

		protected override bool isPersistentSnappingEnabled(PointGraphObject aPoint)
		{
			// persistent point snapping is never possible with regular polygons.
			// of course, for single point this could be allowed.
			return false;
		}
		
		#endregion
	}
}
