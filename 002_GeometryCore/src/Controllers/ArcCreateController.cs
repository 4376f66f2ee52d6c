/*
 * Creates an arc, or a sector when built with sector mode, by placing the center, then the start
 * point, then the end. Sectors get a solid line and arcs a dotted one. Placing the start snaps it
 * and sets the radius and both angles from it, giving a zero-length arc. Dragging the end then
 * opens the arc through the base move logic and shows its angle.
 */
using System;
using System.Collections.Generic;
using Geometry.Core.Model;
using Geometry.Core.Painters;
using Geometry.Core.Calc;
using Common.Core;

namespace Geometry.Core.Controllers
{
	public class ArcCreateController : ArcMoveController
	{
        private readonly bool mbSectorMode;
		public ArcCreateController (bool abSectorMode)
		{
			setIsCreationModeActive(true);
			mbSectorMode = abSectorMode;
		}

		protected override List<PointGraphObject> getPoints(GraphObject aObject)
		{
			ArcGraphObject arc = aObject is ArcGraphObject? (ArcGraphObject)aObject : null;

			List<PointGraphObject> points = new List<PointGraphObject>();
			// Order is center, start, end.
			points.Add(arc.Center);
			points.Add(arc.Start);
			points.Add(arc.End);
			return points;
		}

		protected override GraphObject createObject()
		{
			ArcGraphObject arc = new ArcGraphObject();
			
			arc.ShowAngle = true;
			
			// default names for this type of objects
            List<string> names = getFreeLabelNames(1, true);
            // Only the center gets a free label name; ShowAngle ends false, so the angle is hidden
            // until the end handle is dragged.
            arc.Center.Name = names[0];
            arc.ShowAngle = false;
            arc.IsSector = mbSectorMode;
            arc.LineStyle = mbSectorMode? LineStyle.Solid : LineStyle.Dot;
            // All angles start at zero so the arc is empty until the start point fixes its
            // direction.
            arc.StartAngle = 0;
            arc.EndAngle = 0;
            arc.Angle = 0;
            return arc;
		}
		
		protected override void startDragging(CommonTouchSequence aEvent)
		{
			base.startDragging(aEvent);
			
            if (getHitPoint() == getTargetArc().Start) {
				// The start is placed at the snapped touch point, not the raw one, so it can land
				// on existing objects.
				Point startPoint = new Point(Converter.ScreenXToLogical(aEvent.Touches[0].X),
				                             Converter.ScreenYToLogical(aEvent.Touches[0].Y));
            	snapPoint(startPoint, startPoint.X, startPoint.Y);
            	getTargetArc().Start.X = startPoint.X;
            	getTargetArc().Start.Y = startPoint.Y;
            	moveStart();
            }
			else if (getHitPoint() == getTargetArc().End) {
				getTargetArc().ShowAngle = true;
				dragPointTo(Converter.ScreenXToLogical(aEvent.Touches[0].X), Converter.ScreenYToLogical(aEvent.Touches[0].Y));
				getTargetArc().CommitChanges();
			}
			// Committed after either branch, so the initial placement counts as part of the drag.
			commitDragMove();
		}
		
		protected override void dragPointTo(double adLogicalX, double adLogicalY)
		{
			if (getHitPoint() == getTargetArc().Start) {
				Point p = new Point(adLogicalX, adLogicalY);
				// snapPoint receives the pointer position and p; p's coordinates are then copied
				// to Start.
				snapPoint(p, p.X, p.Y);
				getTargetArc().Start.X = p.X;
				getTargetArc().Start.Y = p.Y;
				moveStart();
			}
			else {
				// Center and end handles keep the base arc behavior.
				base.dragPointTo(adLogicalX, adLogicalY);
			}
		}
		
		private void moveStart() {
			// With center (0,0) and start (3,4), the radius becomes 5 and both angles become the
			// direction of (3,4), so the arc has no sweep until the end is dragged.
			getTargetArc().Radius = GeometryTools.pointDistance(getTargetArc().Center, getTargetArc().Start);
            getTargetArc().StartAngle = GeometryTools.calcSegmentAngle2(getTargetArc().Center, getTargetArc().Start);
            getTargetArc().EndAngle = getTargetArc().StartAngle;
            getTargetArc().CommitChanges();
		}
	}
}
