/*
 * Adapts the generic shape-moving controller to line objects. It exposes a line's start and end as
 * its draggable points and hit-tests with the line geometry. Some line subtypes get different
 * treatment: "tangent" and "angleBisector" lines cannot be hit, and a "pbisector" line moves only
 * through a hit point and never snaps to intersections.
 */
using System.Collections.Generic;

using Geometry.Core.Calc;
using Geometry.Core.Model;
using Common.Core;

namespace Geometry.Core.Controllers
{

	public class LineMoveController : ShapeMoveController
	{

		public LineMoveController() : base()
		{
			mType = GraphObjectType.Line;
		}

		protected override List<PointGraphObject> getPoints(GraphObject aObject)
		{
			// The cast assumes the object is a LineGraphObject; any other type makes line null and
			// the next access throws.
			var line = aObject as LineGraphObject;
			var list = new List<PointGraphObject>();
			list.Add(line.Start);
			list.Add(line.End);
			return list;
		}

		protected override bool canHitTestObject(GraphObject aObject)
		{
			return base.canHitTestObject(aObject) && aObject.SubType != "tangent" && aObject.SubType != "angleBisector";
		}

		protected override void dragTo(double adScreenX, double adScreenY, double adLogicalX, double adLogicalY)
		{
			// A "pbisector" line is dragged only when a point of it was hit; a drag on its body
			// does nothing.
			if (getHitPoint() != null || Object() == null || Object().SubType != "pbisector")
			{
				base.dragTo(adScreenX, adScreenY, adLogicalX, adLogicalY);
			}
		}

		protected override bool hitTestShape(GraphObject aObject, double x, double y, Point aObjectPoint)
		{
			var line = aObject as LineGraphObject;
			return hitTestGraphLine(line, x, y, aObjectPoint);
		}

		protected override bool snapToObjectIntersections(Point aPoint, double adScreenX, double adScreenY)
		{
			if (Object() == null || Object().SubType != "pbisector")
				return base.snapToObjectIntersections(aPoint, adScreenX, adScreenY);
			else
				return false;
		}

		protected override bool canSnapPointWhileDraggingShape(PointGraphObject pt)
		{
			// Points that depend on a connection are not snapped while the whole line is being
			// dragged.
			return !this.isConnectionDependent(pt);
		}

	}
}
