/*
 * Lets the user create a chord on an existing circle. A first touch must land on a circle, and the
 * chord is then tied to it in both directions: the circle becomes its Owner and the chord is added
 * to the circle's Dependents. The touched point's angle around the circle centre sets the chord's
 * angles. While the start point is dragged, the end angle is pinned to the start angle. The chosen
 * circle is kept until a drag ends with the point counter at zero.
 */
using System;
using Common.Core;
using Geometry.Core.Calc;
using Geometry.Core.Model;

namespace Geometry.Core.Controllers
{
	public class ChordCreateController : ChordMoveController
	{
		public ChordCreateController() : base()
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
		
		/// <summary>
		/// Scans the paper's objects in order and takes the first circle the first touch hits. Once
		/// a target circle is held, any touch may start dragging, so later points of the same chord
		/// need not hit the circle again.
		/// </summary>
		protected override bool canStartDragging(CommonTouchSequence aEvent)
        {
			if(mTargetCircle == null)
			{
                CircleGraphObject circle = null;
                GraphObjectType type = GraphObjectType.None;
                var objects = Paper.Objects;
                if (objects != null)
                {
                    foreach (var obj in objects)
                    {
                        type = obj.get_object().Type;
                        if(type == GraphObjectType.Circle)
                        {
                            circle = obj.get_object() as CircleGraphObject;
                            if(hitTestCircle((PointGraphObject)circle.Center, circle.Radius, aEvent.Touches[0].X, aEvent.Touches[0].Y))
                            {
                                mTargetCircle = circle;
                                return true;
                            }
                        }
                    }
                }
			}
            else
			{
                return true;
            }

            return false;
        }
		
		protected override GraphObject createObject()
		{
			var chord = new ChordGraphObject();
			chord.Owner = mTargetCircle;
			// Owner is what ChordMoveController.dragPointTo reads back to find the centre for
			// angle calculations, so it must be set before any drag.
			mTargetCircle.Dependents.Add(chord);
			chord.CommitChanges();
			mChord = chord;
			return chord;
        }
		
		protected override void prepareDraggingObject(GraphObject aObject, PointGraphObject aPoint)
        {
            base.prepareDraggingObject(aObject, aPoint);
            ChordGraphObject segment = aObject as ChordGraphObject;
            // For the start point both angles get this value, so the chord begins with zero length
            // at the touch. Otherwise only the end angle moves.
            var angle = GeometryTools.calcSegmentAngle(mTargetCircle.Center.X, mTargetCircle.Center.Y, aPoint.X, aPoint.Y);
            if (segment.Start == aPoint)
            {
                segment.AngleStart = angle;
                segment.AngleEnd = angle;
            }
            else
            {
                segment.AngleEnd = angle;
            }
        }
		
		protected override void dragTo(double adScreenX, double adScreenY, double adLogicalX, double adLogicalY)
		{
			base.dragTo(adScreenX, adScreenY, adLogicalX, adLogicalY);
			
			// Keeps the end glued to the start while the start point is being placed, so no
			// visible chord appears before the end is dragged.
			if(mChord != null && getHitPoint() == mChord.Start)
			{
				mChord.AngleEnd = mChord.AngleStart;
				mChord.CommitChanges();
			}
		}

        protected override void stopDragging(CommonTouchSequence aEvent)
        {
            base.stopDragging(aEvent);
			// At a non-zero count the circle stays set, so canStartDragging returns true at once
			// for the next drag. At zero, the next touch must hit a circle again.
			if(getPointCounter() == 0)
			{
				mTargetCircle = null;
			}
        }
		
		private ChordGraphObject mChord;
		private CircleGraphObject mTargetCircle;
	}
}
