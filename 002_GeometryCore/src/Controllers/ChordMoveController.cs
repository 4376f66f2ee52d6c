/*
 * Moves a chord's two endpoints around the circle that owns it. Each drag turns the dragged
 * point's position into an angle around the circle centre, stored as AngleStart or AngleEnd. When
 * the angles end up near half a turn apart, the moving angle is set exactly π from the other, so
 * the chord becomes a diameter. The angles from the start of a drag are paired with the final ones
 * as an undo/redo change, except in creation mode. Line-angle snapping and connection updates are
 * turned off.
 */
using System;
using System.Collections.Generic;
using Common.Core;
using Geometry.Core.Calc;
using Geometry.Core.Model;

namespace Geometry.Core.Controllers
{
	public class ChordMoveController : ShapeMoveController
	{
		public ChordMoveController() : base()
		{
			mType = GraphObjectType.ChordLine;
		}
	
		protected override List<PointGraphObject> getPoints(GraphObject aObject)
		{
			var circle = aObject as LineGraphObject;
			List<PointGraphObject> points = new List<PointGraphObject>();
			points.Add(circle.Start);
			points.Add(circle.End);
			return points;
		}

		protected override bool hitTestShape(GraphObject aObject, double x, double y, Point aObjectPoint)
		{
			var circle = aObject as ChordGraphObject;
			return hitTestGraphLine(circle, x, y, aObjectPoint);
		}

		/// <summary>
		/// Public overload for callers that don't need the object point; it passes null.
		/// </summary>
		public bool hitTestShape(GraphObject aObject, double x, double y)
		{
			return hitTestShape(aObject, x, y, null);
		}

		protected override void startDraggingObject(GraphObject aObject, CommonTouchSequence aEvent)
		{
			var chord = aObject as ChordGraphObject;
			// Captured at drag start so recordObjectUndoRedoChange can pair them with the final
			// angles.
			mdAngleStart = chord.AngleStart;
			mdAngleEnd = chord.AngleEnd;
			base.startDraggingObject(aObject, aEvent);
		}
		
	    protected override void dragPointTo(double adLogicalX, double adLogicalY)
		{
	        base.dragPointTo(adLogicalX, adLogicalY);
	        if (getHitPoint() != null)
	        {
	            ChordGraphObject chord = mObject as ChordGraphObject;
	            CircleGraphObject circle = chord.Owner as CircleGraphObject;

	            // The hit point has already been moved by the base call, so this is its new angle
	            // around the owning circle's centre.
	            double dAngle = GeometryTools.calcSegmentAngle2(circle.Center, getHitPoint());
	            if (getHitPoint() == chord.Start)
	            {
	                chord.AngleStart = dAngle;
	            }
	            else if (getHitPoint() == chord.End)
	            {
	                chord.AngleEnd = dAngle;
	            }
				
				// In creation mode the diameter snap runs only while End is dragged, so the start
				// point is never pulled while the chord is still being laid down.
				if(!getIsCreationModeActive() || getHitPoint() == chord.End)
				{
		            double diff = chord.AngleStart - chord.AngleEnd;
		            diff = Math.Round(Math.Abs(GeometryTools.toDegree(diff)));
		            // Snaps to a diameter when the difference lies within 10 degrees of an odd
		            // multiple of 180; 189 gives 9 and snaps, 191 does not.
		            double nearest = GeometryTools.roundTo(diff, 180);
		            if (Math.Abs(diff - nearest) <= 10 && Math.Abs(Math.Round(nearest / 180) % 2) == 1)
		            {
		                // The moving angle is placed π from the fixed one, on the side picked by
		                // the sign of k and their order. Example: Start 0.1 rad, End dragged to
		                // 3.2 rad gives a difference of about 178 degrees; End is larger, so with
		                // k = 1 it becomes 0.1 + π.
		                var k = -Paper.Converter.ScreenVerticalDirection;
		                if (getHitPoint() == chord.Start)
		                {
		                    chord.AngleStart = chord.AngleStart < chord.AngleEnd ?
		                        chord.AngleEnd - k * Math.PI :
		                        chord.AngleEnd + k * Math.PI;
		                }
		                else
		                {
		                    chord.AngleEnd = chord.AngleEnd < chord.AngleStart ?
		                        chord.AngleStart - k * Math.PI :
		                        chord.AngleStart + k * Math.PI;
		                }
		            }
				}
				
                // Committed after every endpoint drag, snapped or not.
                chord.CommitChanges();
        	}
	    }
		
		/// <summary>
		/// Nothing is recorded during creation, so placing a new chord adds no angle change here.
		/// </summary>
		protected override void recordObjectUndoRedoChange()
		{
			if(!getIsCreationModeActive())
			{
				var chord = mObject as ChordGraphObject;
				recordUndoRedoChange(mObject, "AngleStart", mdAngleStart, chord.AngleStart);
				recordUndoRedoChange(mObject, "AngleEnd", mdAngleEnd, chord.AngleEnd);
				commitUndoRedoCommand();
			}
		}

        /// <summary>
        /// Chord endpoints follow the circle angle, so the generic line-angle snap is switched off
        /// by always reporting no snap.
        /// </summary>
        protected override bool snapLineAngle(LineGraphObject aObject, Point aPoint, double adNewX, double adNewY)
        {
            return false;
        }
		
		/// <summary>
		/// Left empty so dragging chord endpoints updates no connections.
		/// </summary>
		protected override void updateConnections(PointGraphObject aPoint)
		{
		}
		
		private double mdAngleEnd, mdAngleStart;
	}
}
