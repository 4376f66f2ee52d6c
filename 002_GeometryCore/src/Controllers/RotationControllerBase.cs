/*
 * Drives a rotation tool through an on-screen control that has a center point and a radius point.
 * A drag may start only on one of these two points. Dragging the center moves the control and
 * keeps the radius point at the saved angle and distance. Dragging the radius point rotates the
 * objects that subclasses supply, in whole-degree steps, through a RotationTransformation. The
 * objects are prepared once at drag start and transformed on each move, and the transformation
 * creates the undo entry. The control is added to the paper on Activate and removed on Deactivate.
 */
using System;
using System.Collections.Generic;
using Geometry.Core.Painters;
using Geometry.Core.Transformations;
using Geometry.Core.UI.Objects;
using Geometry.Core.UI;
using Geometry.Core.Model;
using Common.Core;
using Geometry.Core.Calc;


namespace Geometry.Core.Controllers
{
	public class RotationControllerBase: ShapeMoveController
	{
		protected RotationControlObject mControl;
		private List<GraphObject> mObjects;
		protected RotationTransformation mTransformation;
		/// <summary>
		/// Angle and center distance of the radius point, captured at drag start. They hold the
		/// radius point in place while the center moves and are the reference for the rotation
		/// amount.
		/// </summary>
		private double mdAngleOriginal;
		private double mdRadius;
		/// <summary>
		/// Set for each drag: true for the center and false for the radius point.
		/// </summary>
		private bool mbShowLoupe = true;

		public RotationControllerBase()
			: base(false)
		{
		}


		public override void Reset()
		{
			base.Reset();

			if (this.mControl != null)
			{
				this.mControl.resetAngle(this.Converter);
			}
		}


		public override void Activate()
		{
			base.Activate();
			
			this.mControl = new RotationControlObject(this.Paper.Styles, this.Paper.RuleLabelFactory);
			this.Paper.AddItem(this.mControl);

			this.mControl.initialize(this.Converter);

			this.mTransformation = new RotationTransformation(this.mControl);
			this.mTransformation.Settings = this.CustomSettings as TransformationCustomSettings;
		}

		
		public override object CustomSettings
		{
			set
			{
				base.CustomSettings = value;
				
				if(mTransformation!=null)
				{
					mTransformation.Settings = this.CustomSettings as TransformationCustomSettings;
				}
			}
		}


		public override void Deactivate()
		{
			if (this.mControl != null)
			{
				this.Paper.RemoveItem(this.mControl);
				this.mControl = null;
			}

			base.Deactivate();
		}

		public override bool getIsLoupeVisible()
		{
			return this.mbShowLoupe && base.getIsLoupeVisible();
		}

		#region Touch event processing

		protected override bool canStartDragging(CommonTouchSequence aEvent)
		{
			PointGraphObject point = null;

			// The center is tested first, so when both points are hit the center is dragged.
			if (this.hitTestPoint(this.mControl.getCenter(), aEvent.Touches[0].X, aEvent.Touches[0].Y))
			{
				point = this.mControl.getCenter();
				this.mbShowLoupe = true;
			}
			else if (this.hitTestPoint(this.mControl.getRadiusPoint(), aEvent.Touches[0].X, aEvent.Touches[0].Y))
			{
				point = this.mControl.getRadiusPoint();
				this.mbShowLoupe = false;
			}

			if (point != null)
			{
				this.forceStartDragging(point, point);
			}

			return (point != null);
		}

		
		protected override List<PointGraphObject> getPoints(GraphObject aObject)
		{
			List<PointGraphObject> points = new List<PointGraphObject>();

			points.Add(this.mControl.getCenter());
			points.Add(this.mControl.getRadiusPoint());

			return points;
		}
		#endregion
		#region Point/line hit testing routines.

		protected override void snapPoint(Point aPoint, double adNewX, double adNewY)
		{
			// Snapping is skipped only for the radius point; the center goes through normal
			// snapping.
			if (this.getHitPoint() == this.mControl.getRadiusPoint())
			{
				// ignore moving generally.
				aPoint.X = adNewX;
				aPoint.Y = adNewY;
			}
			else
			{
				base.snapPoint(aPoint, adNewX, adNewY);
			}
		}


		protected override bool snapToObject(GraphObject obj, Point aPoint, double adNewX, double adNewY)
		{
			// Only the center may snap onto other objects.
			if (this.getHitPoint() == this.mControl.getCenter())
			{
				return base.snapToObject(obj, aPoint, adNewX, adNewY);
			}
			else
			{
				return false;
			}
		}
		#endregion

		protected override void startDraggingObject(GraphObject aObject, CommonTouchSequence aEvent)
		{
			base.startDraggingObject(aObject, aEvent);

			this.mdAngleOriginal = this.mControl.getAngle();
			this.mdRadius = GeometryTools.pointDistance(this.mControl.getCenter(), this.mControl.getRadiusPoint());

			if (this.getHitPoint() == this.mControl.getRadiusPoint())
			{
				// prepare objects for dragging.
				this.mObjects = this.getObjectsToRotate();
				// Prepared once per drag and only for radius-point drags; dragTo then transforms
				// this same list.
				this.mTransformation.Prepare(this.mObjects);
			}
		}


		protected override void dragTo(double adScreenX, double adScreenY, double adLogicalX, double adLogicalY)
		{
			base.dragTo(adScreenX, adScreenY, adLogicalX, adLogicalY);

			if (this.getHitPoint() == this.mControl.getRadiusPoint())
			{
				double angle = GeometryTools.toDegree(this.mControl.getAngle());
			
				// Rounded to whole degrees before use. For example, 0.5 rad is 28.65 degrees,
				// which rounds to 29 and converts back to about 0.5061 rad.
				angle = Math.Round(angle);

				angle = GeometryTools.toRadians(angle);

				this.adjustAnglePoint(angle);
				// Each step passes the total difference from the drag's starting angle, not the
				// change since the last step.
				this.rotateObjects(this.mdAngleOriginal - angle);
			}
			else if (this.getHitPoint() == this.mControl.getCenter())
			{
				// Keeps the radius point at the saved distance and angle from the moved center, so
				// moving the center rotates nothing.
				this.mControl.getRadiusPoint().X = this.mControl.getCenter().X + this.mdRadius * Math.Cos(this.mdAngleOriginal);
				this.mControl.getRadiusPoint().Y = this.mControl.getCenter().Y + this.mdRadius * Math.Sin(this.mdAngleOriginal);
			}

			this.mControl.Invalidate();
		}


		protected override void stopDragging(CommonTouchSequence aEvent)
		{
			base.stopDragging(aEvent);

			// In copy mode the control's angle is reset after each drag.
			if (this.mTransformation.Settings != null && this.mTransformation.Settings.getCopyObjects() && this.mControl != null)
			{
				this.mControl.resetAngle(this.Converter);
			}
		}
		#region GraphController implementation

		protected override void recordObjectUndoRedoChange()
		{
			this.mTransformation.CreateUndoRedo(this.Paper);
		}


		protected override void updateConnections(PointGraphObject aPoint)
		{
			// nothing to do for the rotation move controller.
		}


		protected override void notifyObjectClicked()
		{
			// none, because actually no objects is being edited.
		}

		#endregion

		protected virtual List<GraphObject> getObjectsToRotate()
		{
			// Subclasses supply the objects; the base supplies none.
			return null;
		}
		
		private void adjustAnglePoint(double adAngle)
		{
			// Places the radius point at the saved radius with the zero angle added as an offset.
			// For example, radius 2, angle 0.5 and zero angle 0 put it about (1.755, 0.959) from
			// the center.
			this.mControl.getRadiusPoint().X = this.mControl.getCenter().X + this.mdRadius * Math.Cos(adAngle + this.mControl.getZeroAngle());
			this.mControl.getRadiusPoint().Y = this.mControl.getCenter().Y + this.mdRadius * Math.Sin(adAngle + this.mControl.getZeroAngle());
		}


		private void rotateObjects(double adAngle)
		{
			this.mTransformation.Transform(this.Paper, this.mObjects, adAngle);
		}
	}
}
