/*
 * Moves a dragged point of a shape along one of several fixed axes or, as a fallback, by rotating
 * a set of points around a center. Callers set the axes with addMoveAxis or addMoveAxisPoints and
 * the rotation set with setRotationPoints, then call startDragging, dragTo on each pointer move,
 * and stopDragging. With more than one axis, the first move past the hit distance locks the
 * nearest axis for the rest of the drag. If that move comes after ROTATION_TIMEOUT, or if no axis
 * takes a move, rotation is used when a center and points are set. Subclasses override
 * movePointToLinePosition to move other vertices along with the point.
 */
using System;
using System.Collections.Generic;

using Geometry.Core.Model;
using Geometry.Core.Calc;
using Geometry.Core.Undo;
using Geometry.Core.Transformations;
using Geometry.Core.UI;

namespace Geometry.Core.Controllers.Tools {
    public class ShapeVertexMoveHelper 
    {
        /// <summary>
        /// Milliseconds, compared against differences of Environment.TickCount.
        /// </summary>
        private const int ROTATION_TIMEOUT = 1000;

        private PointGraphObject mCenter;
        protected BaseGraphController mController;
        protected ICoordinateConverter mConverter;
        protected PointGraphObject mPoint;
        private List<VertexGraphObject> mPointsList;
        /// <summary>
        /// Positions of the rotation points captured on the first rotating move; each later step
        /// rotates these originals by the total angle.
        /// </summary>
        private Point[] maPointOriginal;
        protected bool mbRotation;
        /// <summary>
        /// Set after the first dragTo that gets past axis selection, so the timeout test and the
        /// Reset notice run once per drag.
        /// </summary>
        private bool mbRotationTimedOut;
        private bool mbSnapToGrid;
        private double mdHitDistance;
        private double mdRotationStartX;
        private double mdRotationStartY;
        private int mnDragStart;
        private List<LinePoints> maLines = new List<LinePoints>();
        /// <summary>
        /// Index of the axis locked for this drag, or -1 while none is chosen; it is set only when
        /// there are at least two axes.
        /// </summary>
        private int miLineIdx = -1;

        public ShapeVertexMoveHelper(ICoordinateConverter aConverter, BaseGraphController aController) 
        {
            mConverter = aConverter;
            mController = aController;
        }

        /// <summary>
        /// Drops the axes and the rotation center; the rotation point list and the drag state are
        /// kept.
        /// </summary>
        public void clear() 
        {
            maLines = new List<LinePoints>();
            mCenter = null;
        }

        public void addMoveAxis(PointGraphObject aStart, PointGraphObject aEnd) 
        {
            maLines.Add(new LinePoints(new Point(aStart.X, aStart.Y), new Point(aEnd.X, aEnd.Y)));
        }

        public void addMoveAxisPoints(Point aStart, Point aEnd)
        {
            maLines.Add(new LinePoints(aStart, aEnd));
        }

        public void setRotationPoints(PointGraphObject aCenter, List<VertexGraphObject> aPoints) 
        {
            mCenter = aCenter;
            mPointsList = aPoints;
        }

        public virtual void startDragging(PointGraphObject aPoint, bool abSnapToGrid, double adHitDistance) 
        {
            mbRotation = false;
            mPoint = aPoint;
            mbSnapToGrid = abSnapToGrid;
            mdHitDistance = adHitDistance;

            mdRotationStartX = aPoint.X;
            mdRotationStartY = aPoint.Y;

            miLineIdx = -1;
            maPointOriginal = null;
            mnDragStart = Environment.TickCount;
            mbRotationTimedOut = false;

            // Paper is told to show a waiting state only when both axis moves and rotation are
            // possible.
            if (maLines.Count > 1 && mCenter != null) 
            {
                mController.Paper.OnRotateObject(ObjectRotateEventArgs.Stage.Wait, mPoint);
            }
        }

        public virtual void dragTo(double x, double y) 
        {
            int i;

            // Moves are ignored until the pointer leaves the hit distance around the start. Past
            // it, the axis with the least point-to-line distance is chosen: axes at distances 4
            // and 1.5 lock index 1.
            if (maLines.Count > 1 && miLineIdx < 0) 
            {
                if (GeometryTools.distance(mdRotationStartX, mdRotationStartY, x, y) > mdHitDistance) 
                {
                    // find closest line
                    double dDist = -1;
                    for (i = 0; i < maLines.Count; i++) 
                    {
                        LinePoints lpoints = maLines[i];
                        double dTmp = GeometryTools.pointDistanceToLine(x, y, lpoints.Start.X, lpoints.Start.Y, lpoints.End.X, lpoints.End.Y);
                        if (dDist < 0 || dTmp < dDist) 
                        {
                            dDist = dTmp;
                            miLineIdx = i;
                        }
                    }
                } 
                else 
                { 
                    return;   // dragged, but haven't decided vertex type, yet
                }
            }

            if (!mbRotationTimedOut) {
                mController.Paper.OnRotateObject(ObjectRotateEventArgs.Stage.Reset, mPoint);
            }
            // allow rotate if user holds for some time
            if (maLines.Count > 1 && !mbRotationTimedOut && Environment.TickCount - mnDragStart > ROTATION_TIMEOUT) 
            {
                mbRotation = true;
            }
            mbRotationTimedOut = true;

            // or just simply move
            if (mbRotation || (!dragAlongLines(x, y))) 
            {
                // A move no axis accepts, or a drag with no axes, becomes a rotation when a center
                // and a point list exist.
                if (!mbRotation && mCenter != null && getShapePoints() != null) 
                {
                    mbRotation = true;
                }

                if (mbRotation) 
                {
                    if (maPointOriginal == null) 
                    {
                        maPointOriginal = new Point[getShapePoints().Count];
                        for (i = 0; i < getShapePoints().Count; i++) 
                        {
                            maPointOriginal[i] = new Point(getShapePoints()[i].X, getShapePoints()[i].Y);
                        }
                    }
                    dragRotate(x, y);
                }
            } 
            else
            {
                // ignore locationchanged events fired by linear movement, allow only one rotation movement only when user stops movement
                mdRotationStartX = mPoint.X;
                mdRotationStartY = mPoint.Y;
            }
        }

        public virtual void stopDragging() 
        {
            mbRotation = false;
            mController.Paper.OnRotateObject(ObjectRotateEventArgs.Stage.Reset, mPoint);
        }

        /// <summary>
        /// Without a locked axis, the first axis that accepts the position is used and, when there
        /// are several axes, locked. With a locked axis the move always succeeds.
        /// </summary>
        private bool dragAlongLines(double x, double y) 
        {
            if (miLineIdx < 0) 
            {
                for (int i = 0; i < maLines.Count; i++) 
                {
                    LinePoints lpoints = maLines[i];
                    if (dragAlongLine(i, lpoints.Start, lpoints.End, x, y)) 
                    {
                        if (maLines.Count > 1) 
                        {
                            miLineIdx = i;
                        }
                        return true;
                    }
                }
            } 
            else 
            {
                return dragAlongLine(miLineIdx, maLines[miLineIdx].Start, maLines[miLineIdx].End, x, y);
            }

            return false;
        }

        private bool dragAlongLine(int iLineIdx, Point aStart, Point aEnd, double x, double y) 
        {
            // The move is accepted when the snapped point lies within the hit distance of the
            // pointer, or unconditionally once an axis is locked.
            Point ptNew = GeometryTools.snapPointToLine(aStart, aEnd, x, y, mdHitDistance, mbSnapToGrid, mConverter.Scale >= 50);
            if (GeometryTools.distance(x, y, ptNew.X, ptNew.Y) <= mdHitDistance || miLineIdx >= 0) 
            {
                movePointToLinePosition(iLineIdx, ptNew);
                return true;
            }
            return false;
        }

        protected virtual void movePointToLinePosition(int iLineIdx, Point ptNew) 
        {
            mPoint.X = ptNew.X;
            mPoint.Y = ptNew.Y;
        }

        protected List<VertexGraphObject> getShapePoints() 
        {
            return mPointsList;
        }

        private void dragRotate(double x, double y) 
        {
            if (mCenter == null || getShapePoints() == null)
                return;

            // The angle from the center to the rotation start, minus the snapped angle to the
            // pointer, is applied to each point's stored original position; the center itself is
            // skipped.
            double dAngleDrag = GeometryTools.calcSegmentAngle(mCenter.X, mCenter.Y, mdRotationStartX, mdRotationStartY);
            double dAngleMove = GeometryTools.calcSegmentAngle(mCenter.X, mCenter.Y, x, y);
            dAngleMove = GeometryTools.snapAngleTo(dAngleMove, 45);
            double dAngle = dAngleDrag - dAngleMove;

            for (int i = 0; i < getShapePoints().Count; i++) 
            {
                PointGraphObject ptGO = getShapePoints()[i];
                if (ptGO != mCenter)
                {
                    RotationTransformation.rotatePoint(ptGO, maPointOriginal[i].X, maPointOriginal[i].Y, mCenter.X, mCenter.Y, dAngle);
                }
            }
        }

        private class LinePoints 
        {
            public readonly Point End;
            public readonly Point Start;

            public LinePoints(Point start, Point end) 
            {
                Start = start;
                End = end;
            }
        }
    } //class
} //ns
