/*
 * Rotates one chosen object around a set center. On each touch, the control's center is moved to
 * that point and its radius point to the touch position, and the direction between the two becomes
 * the zero angle before the base handling runs. The list to rotate holds only the object given to
 * setRotatingObject.
 */
using System;
using System.Collections.Generic;
using Geometry.Core.Calc;
using Geometry.Core.Model;
using Common.Core;
using Geometry.Core.Painters;

namespace Geometry.Core.Controllers
{
	public class RotationControllerObject: RotationControllerBase
	{
		private GraphObject mRotatingObject;
		private Point mCenter = new Point(0, 0);


		public RotationControllerObject()
		{
		}


		public GraphObject getRotatingObject()
		{
			return this.mRotatingObject;
		}


		public void setRotatingObject(GraphObject aValue)
		{
			this.mRotatingObject = aValue;
		}


		public Point getCenter()
		{
			return this.mCenter;
		}


		public void setCenter(Point aPoint)
		{
			this.mCenter = aPoint;
		}
		#region Touch event processing


		public override bool OnTouchBegin(CommonTouchSequence aEvent)
		{
			this.mControl.getCenter().X = this.getCenter().X;
			this.mControl.getCenter().Y = this.getCenter().Y;

			this.mControl.getRadiusPoint().X = this.Converter.ScreenXToLogical(aEvent.Touches[0].X);
			this.mControl.getRadiusPoint().Y = this.Converter.ScreenYToLogical(aEvent.Touches[0].Y);

			// The touch direction becomes the zero angle that adjustAnglePoint adds when it places
			// the radius point.
			this.mControl.setZeroAngle(GeometryTools.calcSegmentAngle2(this.mControl.getCenter(), this.mControl.getRadiusPoint()));
			this.mControl.Invalidate();

			return base.OnTouchBegin(aEvent);
		}
		#endregion

		// specific code for radius point to rotate the object that was selected.

		protected override List<GraphObject> getObjectsToRotate()
		{
			List<GraphObject> objects = new List<GraphObject>();

			objects.Add(this.getRotatingObject());

			return objects;
		}
	}
}
