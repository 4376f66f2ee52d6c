/*
 * Creates a radius line on an existing circle. A drag can begin only when the first touch hits a
 * circle, and that circle is kept as the target. The new radius is owned by the target and added
 * to its dependents, and its angle is set from the circle's center to the dragged point.
 * Everything else comes from the radius move controller, run in creation mode.
 */
using System;
using System.Collections.Generic;
using Geometry.Core.Model;
using Geometry.Core.Calc;
using Geometry.Core.UI.Objects;
using Common.Core;

namespace Geometry.Core.Controllers
{
	public class RadiusLineCreateController: RadiusLineMoveController
	{
		private CircleGraphObject mTargetCircle = null;

		public RadiusLineCreateController()
		{
			setIsCreationModeActive(true);
		}

		public override GraphControllerPriority Priority
		{
			get
			{
				return GraphControllerPriority.High;
			}
		}


		protected override bool canStartDragging(CommonTouchSequence aEvent)
		{
			CircleGraphObject circle = null;
			GraphObjectType type = GraphObjectType.None;

			// Cleared first, so a miss leaves no circle from an earlier touch; createObject and
			// prepareDraggingObject both read this field.
			mTargetCircle = null;

			List<GraphObjectLayerEntry> objects = this.Paper.Objects;

			if (objects != null)
			{
				foreach (GraphObjectLayerEntry template in objects)
				{
					type = template.get_object().Type;

					if (type == GraphObjectType.Circle)
					{
						circle = template.get_object() as CircleGraphObject;

						// Only the first touch is tested, and the first circle in layer order that
						// it hits wins.
						if (this.hitTestCircle(circle.Center, circle.Radius, aEvent.Touches[0].X, aEvent.Touches[0].Y))
						{
							mTargetCircle = circle;
							return true;
						}
					}
				}
			}

			return false;
		}

		#region Object creation


		protected override GraphObject createObject()
		{
			RadiusGraphObject line = new RadiusGraphObject();

			line.Owner = mTargetCircle;
			mTargetCircle.Dependents.Add(line);

			line.CommitChanges();

			return line;
		}


		protected override void prepareDraggingObject(GraphObject aObject, PointGraphObject aPoint)
		{
			base.prepareDraggingObject(aObject, aPoint);

			RadiusGraphObject radius = aObject as RadiusGraphObject;

			radius.Angle = GeometryTools.calcSegmentAngle(mTargetCircle.Center.X, mTargetCircle.Center.Y, aPoint.X, aPoint.Y);
		}
		#endregion

		protected override void stopDragging(CommonTouchSequence aEvent)
		{
			base.stopDragging(aEvent);

			// The target is dropped only when the point counter reads zero.
			if (this.getPointCounter() == 0)
				mTargetCircle = null;
		}
	}
}
