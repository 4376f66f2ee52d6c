/*
 * Keeps a point (Objects[0]) on an ellipse (Objects[1]), which may be rotated. RecalcMetrics turns
 * the point's offset from the ellipse center into the ellipse's unrotated frame and stores the
 * polar angle of that offset. Recalc turns that angle back into a point on the current ellipse and
 * rotates it back into place. When the point's line owner has its angle fixed by a connection, the
 * point follows that line's crossing with the ellipse instead.
 */
using System;
namespace Geometry.Core.Model.Connections
{
	public class Vertex2EllipseConnection : VertexConnectionBase
	{
		/// <summary>
		/// Polar angle of the point in the ellipse's own frame, with the major semi-axis along that
		/// frame's x direction.
		/// </summary>
		private double mdAngle;
		public Vertex2EllipseConnection() : base(GraphObjectConnectionType.Vertex2Ellipse)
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
			EllipseGraphObject ellipseGraphObject = (base.Objects[1] is EllipseGraphObject) ? ((EllipseGraphObject)base.Objects[1]) : null;
			PointGraphObject pointGraphObject = (base.Objects[0] is PointGraphObject) ? ((PointGraphObject)base.Objects[0]) : null;
			if (ellipseGraphObject != null && pointGraphObject != null)
			{
				double dx = pointGraphObject.X - ellipseGraphObject.Center.X;
				double dy = pointGraphObject.Y - ellipseGraphObject.Center.Y;
				double x = dx;
				double y = dy;
				double angle = ellipseGraphObject.Angle;
				// Rotates the offset by minus the ellipse's Angle, which undoes the ellipse's
				// rotation before the angle is measured.
				dx = x * System.Math.Cos(angle) + y * System.Math.Sin(angle);
				dy = -x * System.Math.Sin(angle) + y * System.Math.Cos(angle);
				this.setAngle(Geometry.Core.Calc.GeometryTools.calcSegmentAngle(0.0, 0.0, dx, dy));
			}
			// Runs even when the type checks above fail; the snapping index is reset to 0 in that
			// case.
			base.recalcIntersectionSnappingOptions(pointGraphObject, ellipseGraphObject);
		}
		public override void Recalc(GraphObject aChangedObject)
		{
			base.Recalc(aChangedObject);
			EllipseGraphObject ellipseGraphObject = (base.Objects[1] is EllipseGraphObject) ? ((EllipseGraphObject)base.Objects[1]) : null;
			PointGraphObject pointGraphObject = (base.Objects[0] is PointGraphObject) ? ((PointGraphObject)base.Objects[0]) : null;
			if (base.isIntersectionSnapping(pointGraphObject))
			{
				base.movePointToIntersection(pointGraphObject, ellipseGraphObject);
			}
			else
			{
				// Polar radius of the ellipse at the stored angle: r = A·B / sqrt((A·sinθ)² +
				// (B·cosθ)²). With A = 2, B = 1: θ = 0 gives r = 2 and θ = π/2 gives r = 1.
				double num = ellipseGraphObject.MajorSemiAxis * System.Math.Sin(this.getAngle());
				double num2 = ellipseGraphObject.MinorSemiAxis * System.Math.Cos(this.getAngle());
				double num3 = ellipseGraphObject.MajorSemiAxis * ellipseGraphObject.MinorSemiAxis / System.Math.Sqrt(num * num + num2 * num2);
				double dx = num3 * System.Math.Cos(this.getAngle());
				double dy = num3 * System.Math.Sin(this.getAngle());
				// Rotating by minus this value is a rotation by +Angle, the inverse of the turn
				// done in RecalcMetrics.
				double num4 = -ellipseGraphObject.Angle;
				double x = dx * System.Math.Cos(num4) + dy * System.Math.Sin(num4);
				double y = -dx * System.Math.Sin(num4) + dy * System.Math.Cos(num4);
				x += ellipseGraphObject.Center.X;
				y += ellipseGraphObject.Center.Y;
				base.moveVertex(pointGraphObject, x, y);
			}
			if (aChangedObject != pointGraphObject && aChangedObject != pointGraphObject.TopOwner)
			{
				pointGraphObject.TopOwner.CommitChanges();
			}
		}
	}
}
