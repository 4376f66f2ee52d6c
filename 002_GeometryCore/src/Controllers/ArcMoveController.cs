/*
 * Handles touch dragging of arcs by offering the arc's center, start, end and radius points as
 * draggable handles and by turning a drag of a handle into a new Radius, StartAngle or EndAngle.
 * When a drag starts on a handle other than the center, the current radius and angles are stored
 * in fields. On release, those stored values and the new ones go into one undo/redo command.
 * Dragging the center, or a point that is none of these handles, falls through to the base shape
 * controller. A dragged end angle either locks onto an intersection with a snapped line, circle or
 * arc, or has its span to the other end snapped.
 */
using System;
using System.Collections.Generic;
using Common.Core;
using Geometry.Core.Calc;
using Geometry.Core.Model;
using Geometry.Core.Player;


namespace Geometry.Core.Controllers
{
    public class ArcMoveController : ShapeMoveController
    {
        /// <summary>
        /// Radius and angles captured in startDraggingObject, used as the old values in the undo
        /// record; they are only refreshed when a drag begins on a non-center handle.
        /// </summary>
        private double mdEndOriginal;
        private double mdRadiusOriginal;

        private double mdStartOriginal;

        public ArcMoveController()
        {
            mType = GraphObjectType.Arc;
        }

        /// <summary>
        /// Arcs with IsServingObject set return an empty list, so none of their handles can be
        /// grabbed.
        /// </summary>
        protected override List<PointGraphObject> getPoints(GraphObject aObject)
        {
            var arc = aObject as ArcGraphObject;
            var result = new List<PointGraphObject>();
            if (!arc.IsServingObject)
            {
                result.Add(arc.Center);
                result.Add(arc.Start);
                result.Add(arc.End);
                result.Add(arc.RadiusPoint);
            }
            return result;
        }

        protected override bool hitTestPoint(PointGraphObject aPoint, double adX, double adY, Point aObjectPoint)
        {
            var arc = aPoint.Owner as ArcGraphObject;
            if (arc != null)
            {
                // A hidden center cannot be grabbed, even though getPoints still lists it among
                // the arc's points.
                if (!arc.ShowCenter && arc.Center == aPoint)
                    return false;
            }


            return base.hitTestPoint(aPoint, adX, adY, aObjectPoint);
        }

        protected override bool hitTestShape(GraphObject aObject, double x, double y, Point aObjectPoint)
        {
            var arc = aObject as ArcGraphObject;
            return hitTestArc(arc, x, y, aObjectPoint);
        }

        /// <summary>
        /// Overload for callers that have no object point; it passes null for it.
        /// </summary>
        public bool hitTestShape(GraphObject aObject, double x, double y)
        {
            return hitTestShape(aObject, x, y, null);
        }

        protected override void startDraggingObject(GraphObject aObject, CommonTouchSequence aEvent)
        {
            base.startDraggingObject(aObject, aEvent);
            var arc = aObject as ArcGraphObject;
            // Only a handle drag needs the radius and angles saved; a center drag or no hit point
            // leaves the fields holding their previous values.
            if (getHitPoint() != arc.Center && getHitPoint() != null)
            {
                mdRadiusOriginal = arc.Radius;
                mdStartOriginal = arc.StartAngle;
                mdEndOriginal = arc.EndAngle;
            }
        }

        protected override void recordObjectUndoRedoChange()
        {
            var arc = Object() as ArcGraphObject;
            // Uses the same hit-point test as the snapshot in startDraggingObject, so the saved
            // fields belong to this drag; the three property changes share one command, so a
            // single undo restores them together.
            if (!getIsCreationModeActive() && arc != null && getHitPoint() != null && getHitPoint() != arc.Center)
            {
                recordUndoRedoChange(Object(), "Radius", mdRadiusOriginal, arc.Radius);
                recordUndoRedoChange(Object(), "StartAngle", mdStartOriginal, arc.StartAngle);
                recordUndoRedoChange(Object(), "EndAngle", mdEndOriginal, arc.EndAngle);
                commitUndoRedoCommand();
            }
            else
            {
                base.recordObjectUndoRedoChange();
            }
        }

        protected override void dragPointTo(double adLogicalX, double adLogicalY)
        {
            // Arcs with IsServingObject set are never reshaped by a drag.
            if (getTargetArc() != null && getTargetArc().IsServingObject)
                return;
            if (getTargetArc() != null && getHitPoint() == getTargetArc().RadiusPoint)
            {
                var rad = getTargetArc().Radius;
                // The new radius is the distance from the center to the finger, e.g. center (0,0)
                // and finger (3,4) give 5; mbPointChanged is set only when compareNumbers finds
                // the value changed.
                getTargetArc().Radius = GeometryTools.distance(getTargetArc().Center.X, getTargetArc().Center.Y,
                                                               adLogicalX, adLogicalY);
                mbPointChanged = !GeometryTools.compareNumbers(rad, getTargetArc().Radius);
            }
            else if (getTargetArc() != null && getHitPoint() == getTargetArc().Start && !getIsCreationModeActive())
            {
                    // The start handle can only be dragged outside creation mode; in creation mode
                    // the chain falls through to the end check and then to the base drag.
                    getTargetArc().StartAngle = dragAngleTo(getTargetArc().StartAngle, getTargetArc().EndAngle,
                                                                            adLogicalX, adLogicalY);

            }
            else if (getTargetArc() != null && getHitPoint() == getTargetArc().End)
            {
                    // Unlike the start handle, the end handle can also be dragged while creation
                    // mode is active.
                    getTargetArc().EndAngle = dragAngleTo(getTargetArc().EndAngle, getTargetArc().StartAngle, adLogicalX, adLogicalY);
            }
            else
                base.dragPointTo(adLogicalX, adLogicalY);
        }

        /// <summary>
        /// Returns the new value for the dragged angle, where adSecondAngle is the arc's other end.
        /// snapPoint may set mSnappedObject. If that object passes checkForIntersection and is a
        /// line, circle or arc, its intersections with the arc's full circle are computed, and the
        /// one nearest newp gives the angle. Otherwise the finger's angle around the center is
        /// used.
        /// </summary>
        protected double dragAngleTo(double adAngle, double adSecondAngle, double adLogicalX, double adLogicalY)
        {
            var newp = new Point(adLogicalX, adLogicalY);
            snapPoint(newp, adLogicalX, adLogicalY);
            var angle = 0.0;
            List<Point> pts = null;
            var snapped = true;
            Point pt = null;
            if (mSnappedObject != null && GeometryTools.checkForIntersection(mSnappedObject))
            {
                if (mSnappedObject is LineGraphObject)
                    pts = GeometryTools.getLineCircleIntersection2(mSnappedObject as LineGraphObject,
                                                                   getTargetArc().Center, getTargetArc().Radius);
                else if (mSnappedObject is CircleGraphObject)
                {
                    var circ = mSnappedObject as CircleGraphObject;
                    pts = GeometryTools.getCirclesIntersection2(getTargetArc().Center, getTargetArc().Radius,
                                                                circ.Center, circ.Radius);
                }
                else if (mSnappedObject is ArcGraphObject)
                {
                    var arc = mSnappedObject as ArcGraphObject;
                    pts = GeometryTools.getArcCircleIntersection2(arc, getTargetArc().Center, getTargetArc().Radius);
                }
                if (pts != null)
                {
                    pt = findClosestPoint(newp.X, newp.Y, pts);
                    if (pt != null)
                    {
                        angle = GeometryTools.calcSegmentAngle(getTargetArc().Center.X, getTargetArc().Center.Y, pt.X,
                                                               pt.Y);
                        snapped = false;
                    }
                }
            }
            // snapped stays true unless an intersection point supplied the angle.
            if (snapped)
            {
                angle = GeometryTools.calcSegmentAngle(getTargetArc().Center.X, getTargetArc().Center.Y, adLogicalX,
                                                       adLogicalY);
                // Snapping is applied to the span between the two ends rather than to the raw
                // angle, so the dragged end snaps relative to the fixed end.
                var deltaAngle = adSecondAngle - angle;
                deltaAngle = GeometryTools.snapAngleTo(deltaAngle, 45);
                angle = adSecondAngle - deltaAngle;
                // The result is wrapped once into the range from -π to π, e.g. a second angle of
                // 3.0 and a snapped span of -0.5 give 3.5, which becomes 3.5 - 2π ≈ -2.78.
                if (angle < -Math.PI)
                    angle += 2*Math.PI;
                else if (angle > Math.PI)
                    angle -= 2*Math.PI;
            }

            // This flag is set on every call, even when the angle ends up unchanged.
            mbPointChanged = true;
            return angle;
        }

        /// <summary>
        /// Performs a linear scan in which ties keep the earlier point; a null or empty list yields
        /// null, and the caller then falls back to the finger angle.
        /// </summary>
        private Point findClosestPoint(double x, double y, List<Point> aPoints)
        {
            var md = -1.0;
            Point result = null;
            if (aPoints != null)
                foreach (var it in aPoints)
                {
                    var dd = GeometryTools.distance(x, y, it.X, it.Y);
                    if (result == null || dd < md)
                    {
                        md = dd;
                        result = it;
                    }
                }
            return result;
        }

        /// <summary>
        /// Returns null when the controlled object is not an arc, and dragPointTo checks for that
        /// before each use.
        /// </summary>
        protected ArcGraphObject getTargetArc()
        {
            return Object() as ArcGraphObject;
        }
    }
}
