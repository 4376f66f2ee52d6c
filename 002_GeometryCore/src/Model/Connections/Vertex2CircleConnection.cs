/*
 * Keeps a point (Objects[0]) on a circle (Objects[1]) when the circle changes. RecalcMetrics
 * records the point's angle around the circle's center, and Recalc later puts the point back on
 * the circle at that angle and the current radius. If the point's line owner has its angle fixed
 * by a connection, the point follows the owner line's crossing with the circle instead.
 * RecalcMetrics must run before Recalc, or the stored angle stays at its default of zero.
 */
using System;
namespace Geometry.Core.Model.Connections
{
	public class Vertex2CircleConnection : VertexConnectionBase
	{
		/// <summary>
		/// Angle from the circle's center to the point, set by RecalcMetrics and used in Recalc as
		/// an argument to Math.Cos and Math.Sin, so it is in radians.
		/// </summary>
		private double mdAngle;
		public Vertex2CircleConnection() : base(GraphObjectConnectionType.Vertex2Circle)
		{
		}
		public double getAngle()
		{
			return this.mdAngle;
		}
		public void setAngle(double adValue)
		{
			this.mdAngle = adValue;
		}
		public override bool IsEmpty
		{
			get
			{
				return base.Objects.Count < 2;
			}
		}
		public override bool IsSnappingConnection(GraphObject aObj1, GraphObject aObj2)
		{
			int num = base.Objects.IndexOf(aObj1);
			int num2 = base.Objects.IndexOf(aObj2);
			return num >= 0 && num <= 1 && num2 >= 0 && num2 <= 1;
		}
		public override void RecalcMetrics()
		{
			base.RecalcMetrics();
			// If either object has the wrong type, both RecalcMetrics and Recalc do nothing after
			// the base call.
			CircleGraphObject circleGraphObject = (base.Objects[1] is CircleGraphObject) ? ((CircleGraphObject)base.Objects[1]) : null;
			PointGraphObject pointGraphObject = (base.Objects[0] is PointGraphObject) ? ((PointGraphObject)base.Objects[0]) : null;
			if (circleGraphObject != null && pointGraphObject != null)
			{
				this.setAngle(Geometry.Core.Calc.GeometryTools.calcSegmentAngle2(circleGraphObject.Center, pointGraphObject));
				// Also records which line/circle crossing the point sits on, for the
				// intersection-snapping branch of Recalc.
				base.recalcIntersectionSnappingOptions(pointGraphObject, circleGraphObject);
			}
		}
		public override void Recalc(GraphObject aChangedObject)
		{
			base.Recalc(aChangedObject);
			CircleGraphObject circleGraphObject = (base.Objects[1] is CircleGraphObject) ? ((CircleGraphObject)base.Objects[1]) : null;
			PointGraphObject pointGraphObject = (base.Objects[0] is PointGraphObject) ? ((PointGraphObject)base.Objects[0]) : null;
			if (circleGraphObject != null && pointGraphObject != null)
			{
				if (base.isIntersectionSnapping(pointGraphObject))
				{
					base.movePointToIntersection(pointGraphObject, circleGraphObject);
				}
				else
				{
					// Center plus radius along the stored angle. For example, center (1, 1),
					// radius 2 and angle 0 give (3, 1).
					base.moveVertex(pointGraphObject, circleGraphObject.Center.X + circleGraphObject.Radius * System.Math.Cos(this.getAngle()), circleGraphObject.Center.Y + circleGraphObject.Radius * System.Math.Sin(this.getAngle()));
				}
				// When the point or its top owner started the change, that caller commits its own
				// changes, so committing here would repeat it.
				if (aChangedObject != pointGraphObject && aChangedObject != pointGraphObject.TopOwner)
				{
					pointGraphObject.TopOwner.CommitChanges();
				}
			}
		}
	}
}
