/*
 * Moves the vertex and the two side handles of an angle. The angle is hit when either side line is
 * touched. After a handle moves, the angle is rounded to a whole value by rotating the moving
 * handle about the vertex, unless something is snapped. When the handle is snapped to a circle, it
 * is fitted to the circle along its side line instead.
 */
using System;
using System.Collections.Generic;
using Geometry.Core.Model;
using Geometry.Core.Calc;
using Common.Core;


namespace Geometry.Core.Controllers
{
	public class AngleMoveController : ShapeMoveController
	{
		public AngleMoveController ()
		{
			mType = GraphObjectType.Angle;
		}
		
		protected override List<PointGraphObject> getPoints(GraphObject aObject)
		{
			List<PointGraphObject> points = new List<PointGraphObject>();
			AngleGraphObject angle = aObject is AngleGraphObject? (AngleGraphObject)aObject : null;

			// Order is vertex, first handle, second handle.
			points.Add(angle.AnglePoint);
			points.Add(angle.HandlePoint1);
			points.Add(angle.HandlePoint2);
			return points;
		}
		
		protected override bool hitTestShape(GraphObject aObject, double x, double y, Point aObjectPoint)
		{
			AngleGraphObject angle = aObject is AngleGraphObject? (AngleGraphObject)aObject : null;
			return hitTestGraphLine(angle.HandleSide1, x, y, aObjectPoint) ||
				   hitTestGraphLine(angle.HandleSide2, x, y, aObjectPoint);
		}
		
		protected override void dragTo(double adScreenX, double adScreenY, double adLogicalX, double adLogicalY)
		{
			AngleGraphObject angle = Object() is AngleGraphObject? (AngleGraphObject)Object() : null;
			// Dragging the vertex translates it without rounding or circle fitting.
			if (angle.AnglePoint == getPoint())
			{
				base.dragTo(adScreenX, adScreenY, adLogicalX, adLogicalY);
				return;
			}

			base.dragTo(adScreenX, adScreenY, adLogicalX, adLogicalY);
			
			// In creation mode only the second handle triggers this, because the first handle
			// moves before the angle is complete.
			if (getPoint() != null && (angle.HandlePoint2 == getPoint() || !getIsCreationModeActive()))
			{
				// Committed before AngleValue is read, so rounding starts from the dragged
				// position.
				angle.CommitChanges();
				
				if (getSnappedObject() == null)
				{
					double angleValue = angle.AngleValue;
					// For example 44.6 rounds to 45, and the free handle's opposite, the moving
					// point, is rotated by the 0.4 difference.
					angleValue = Math.Round(angleValue);
					if (angle.HandlePoint1 == getPoint())
					{
						adjustAnglePoint(angle.HandlePoint2, getPoint(), angleValue);
					}
					else
					{
						adjustAnglePoint(angle.HandlePoint1, getPoint(), angleValue);
					}
				}
				
				if (getSnappedObject() != null && getSnappedObject().Type == GraphObjectType.Circle)
				{
					Point p = new Point(0.0, 0.0);
					LineGraphObject line = getPoint() == angle.HandlePoint1? angle.HandleSide1 : angle.HandleSide2; 
					if (snapFixedLinePointToCircle(line, getSnappedObject() as CircleGraphObject, p, adScreenX, adScreenY))
					{
						getPoint().X = p.X;
						getPoint().Y = p.Y;
					}
				}
				
				// Committed again so the rounding rotation or circle fit is applied.
				angle.CommitChanges();
			}
		}
		
		private void adjustAnglePoint(PointGraphObject aFixedPoint, PointGraphObject aMovingPoint, double adAngle)
		{
			// With grid snapping the handle keeps its grid position instead of being rotated.
			if (SnapToGrid)
				return;
			
			AngleGraphObject angle = Object() is AngleGraphObject? (AngleGraphObject)Object() : null;
			
			double deltaAngle = angle.AngleValue - adAngle;
			if (aMovingPoint == angle.HandlePoint1)
				deltaAngle = -deltaAngle;
			if (deltaAngle != 0)
			{
				// AngleValue is in degrees; the difference is converted to radians for the
				// trigonometry.
				deltaAngle = deltaAngle * Math.PI / 180;
				// The rotation is done relative to the vertex, then shifted back, so the distance
				// from the vertex is kept.
				double dx = aMovingPoint.X - angle.AnglePoint.X;
				double dy = aMovingPoint.Y - angle.AnglePoint.Y;
//  [x'] = [  cos q ]  [x] = [x cos q + y sin q]
//  [y']   [- sin q ]  [y]   [y cos q - x sin q]
				double newX = dx * Math.Cos(deltaAngle) + dy * Math.Sin(deltaAngle);
				double newY = -dx * Math.Sin(deltaAngle) + dy * Math.Cos(deltaAngle);
				aMovingPoint.X = newX + angle.AnglePoint.X;
				aMovingPoint.Y = newY + angle.AnglePoint.Y;
			}
		}
	}
}
