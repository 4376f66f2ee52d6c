/*
 * Drags the end point of a radius line and keeps its Angle property in step with the segment from
 * start to end. The angle is saved when dragging starts. A cancel restores it, and outside
 * creation mode one undo step records the old and new angle. Connections and angle snapping are
 * switched off for this shape.
 */
using System.Collections.Generic;
using Geometry.Core.Model;
using Common.Core;
using Geometry.Core.Calc;

namespace Geometry.Core.Controllers
{
	public class RadiusLineMoveController: ShapeMoveController
	{
		private double mdAngleOriginal;



		public RadiusLineMoveController()
		{
			this.mType = GraphObjectType.RadiusLine;
		}


		protected override List<PointGraphObject> getPoints(GraphObject aObject)
		{
			LineGraphObject line = aObject as LineGraphObject;
			List<PointGraphObject> points = new List<PointGraphObject>();

			// Only the end point is returned, so the start is never offered for dragging here.
			points.Add(line.End);

			return points;
		}


		#region touch events

		protected override bool hitTestShape(GraphObject aObject, double x, double y, Point aObjectPoint)
		{
			LineGraphObject line = aObject as LineGraphObject;

			return this.hitTestGraphLine(line, x, y, aObjectPoint, false, true);
		}


		public bool hitTestShape(GraphObject aObject, double x, double y)
		{
			// Public overload that passes null as the object point.
			return this.hitTestShape(aObject, x, y, null);
		}


		protected override void startDraggingObject(GraphObject aObject, CommonTouchSequence aEvent)
		{
			RadiusGraphObject radius = aObject as RadiusGraphObject;

			// Saved before the base call, so cancelDragging and the undo record see the angle from
			// before this drag.
			this.mdAngleOriginal = radius.Angle;

			base.startDraggingObject(aObject, aEvent);
		}
		#endregion

		protected override void recordObjectUndoRedoChange()
		{
			// In creation mode no undo entry is recorded here.
			if (!this.getIsCreationModeActive())
			{
				this.recordUndoRedoChange(this.mObject, "Angle", this.mdAngleOriginal, (this.mObject as RadiusGraphObject).Angle);
				this.commitUndoRedoCommand();
			}
		}
		#region Touch event processing


		protected override void cancelDragging(CommonTouchSequence aEvent)
		{
			(this.mObject as RadiusGraphObject).Angle = this.mdAngleOriginal;
			base.cancelDragging(aEvent);
		}


		protected override void dragPointTo(double adLogicalX, double adLogicalY)
		{
			base.dragPointTo(adLogicalX, adLogicalY);

			if (this.getHitPoint() != null)
			{
				RadiusGraphObject radius = this.mObject as RadiusGraphObject;

				// Recomputed after the base has moved the point, from the start to the new end,
				// and committed at once so the angle follows every drag step.
				radius.Angle = GeometryTools.calcSegmentAngle2(radius.Start, radius.End);
				radius.CommitChanges();
			}



			#endregion
		}


		protected override void updateConnections(PointGraphObject aPoint)
		{
			// nothing to do for radius, no connections supported.
		}


		protected override bool snapLineAngle(LineGraphObject aObject, Point aPoint, double adNewX, double adNewY)
		{
			// Returning false disables angle snapping for radius lines.
			return false;
		}
	}
}
