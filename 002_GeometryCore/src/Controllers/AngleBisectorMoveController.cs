/*
 * Drags the far end of a line whose SubType is "angleBisector", keeping the line's direction fixed
 * so the end only slides along it. All snapping and long-tap handling are switched off. The
 * pointer's distance from Start becomes the new length.
 */
using System;
using System.Collections.Generic;
using Geometry.Core.Model;
using Geometry.Core.Calc;
using Common.Core;

namespace Geometry.Core.Controllers
{
	public class AngleBisectorMoveController : LineMoveController
	{
		public AngleBisectorMoveController ()
		{
		}

		protected override List<PointGraphObject> getPoints(GraphObject aObject)
		{
			// Only End is offered as a draggable handle, so Start cannot be picked up through this
			// controller.
			LineGraphObject line = aObject is LineGraphObject? (LineGraphObject)aObject : null;

			List<PointGraphObject> points = new List<PointGraphObject>();
			points.Add(line.End);
			return points;
		}

		protected override bool snapToObject(GraphObject obj, Point aPoint, double adNewX, double adNewY)
		{
			return false;
		}

		protected override bool snapToPoint(PointGraphObject aObject, Point aPoint, double adNewX, double adNewY)
		{
			return false;
		}

		protected override bool snapToLine(LineGraphObject aObject, Point aPoint, double adNewX, double adNewY)
		{
			return false;
		}

		protected override bool canHitTestObject(GraphObject aObject)
		{
			// Restricts hit testing to bisector lines, so ordinary lines stay with other
			// controllers.
			return aObject.SubType == "angleBisector";
		}

		protected override void dragPointTo(double adLogicalX, double adLogicalY)
		{
			if (getHitPoint() != null) {
				LineGraphObject line = getHitPoint().Owner as LineGraphObject;
				if (line != null) {
                	// Projects the pointer onto the existing direction: with Start (0,0), an end
                	// lying along angle 0 and the pointer at (3,4), the distance is 5 and the end
                	// moves to (5,0).
                	double distance = Geometry.Core.Calc.GeometryTools.distance(line.Start.X, line.Start.Y, adLogicalX, adLogicalY);
					double angle = GeometryTools.calcSegmentAngle2(line.Start, line.End);
	                getHitPoint().X = line.Start.X + distance * Math.Cos(angle);
	                getHitPoint().Y = line.Start.Y + distance * Math.Sin(angle);
				}
			}
		}
		
		protected override bool snapToObjectIntersections(Point aPoint, double adScreenX, double adScreenY)
		{
			return false;
		}
		
		protected override bool snapLineAngle(Geometry.Core.Model.LineGraphObject aObject, Point aPoint, double adNewX, double adNewY)
		{
			return false;
		}
		
		protected override bool snapToCircleTangent(LineGraphObject aLine, CircleGraphObject aCircle, Point aPoint, double adNewX, double adNewY)
		{
			return false;
		}

		protected override bool getIsLongTapEnabled ()
		{
			return false;
		}
	}
}
