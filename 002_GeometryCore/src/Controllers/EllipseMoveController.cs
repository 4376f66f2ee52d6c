/*
 * Drags an ellipse's handle points and turns each handle move into new axis lengths or rotation,
 * while center drags go to the base controller. getPoints exposes the center, both foci and both
 * axis points as handles, and hitTestPoint refuses a hidden center or hidden foci. On drag start
 * the original axes and angle are saved and a ShapeVertexMoveHelper is set up between the center
 * and the hit handle. dragPointTo then moves the handle through that helper and recomputes the
 * ellipse, and recordObjectUndoRedoChange records the saved values against the new ones. Activate
 * must run first, because it creates the helper that startDraggingObject and stopDragging use.
 */
using Common.Core;
using Geometry.Core.Calc;
using Geometry.Core.Controllers.Tools;
using Geometry.Core.Model;
using System.Collections.Generic;

namespace Geometry.Core.Controllers
{
    public class EllipseMoveController : ShapeMoveController
    {
        /// <summary>
        /// Created in Activate and configured on each drag start with the center-to-handle axis and
        /// the rotation point.
        /// </summary>
        private ShapeVertexMoveHelper mMoveHelper;
        /// <summary>
        /// Captured only when a non-center handle is hit, and used as the old values in the undo
        /// record.
        /// </summary>
        private double mdAngleOriginal;
        private double mdMajorAxisOriginal;
        private double mdMinorAxisOriginal;

        public EllipseMoveController(bool abSupportRotation) : base(abSupportRotation)
        {
            mType = GraphObjectType.Ellipse;
        }

        public EllipseMoveController() : this(true)
        {
        }

        public override void Activate()
        {
            base.Activate();
            mMoveHelper = new ShapeVertexMoveHelper(Converter, this);
        }

        protected override List<PointGraphObject> getPoints(GraphObject aObject)
        {
            var ellipse = aObject as EllipseGraphObject;
            var points = new List<PointGraphObject>();
            // Handles in order: center, Focus1, Focus2, MajorAxisPoint, MinorAxisPoint.
            points.Add(ellipse.Center);
            points.Add(ellipse.Focus1);
            points.Add(ellipse.Focus2);
            points.Add(ellipse.MajorAxisPoint);
            points.Add(ellipse.MinorAxisPoint);
            return points;
        }

        protected override bool hitTestPoint(PointGraphObject aPoint, double adX, double adY, Point aObjectPoint)
        {
            if (aPoint.Owner is EllipseGraphObject)
            {
                var ellipse = (EllipseGraphObject)aPoint.Owner;
                // A hidden center or focus cannot be grabbed; any other point goes to the base hit
                // test.
                if (!ellipse.ShowCenter && (aPoint == ellipse.Center))
                {
                    return false;
                }
                if (!ellipse.ShowFocus && ((aPoint == ellipse.Focus1) || (aPoint == ellipse.Focus2)))
                {
                    return false;
                }
            }

            return base.hitTestPoint(aPoint, adX, adY, aObjectPoint);
        }

        protected override void startDragging(CommonTouchSequence aEvent)
        {
            base.startDragging(aEvent);
        }

        protected override void stopDragging(CommonTouchSequence aEvent)
        {
            base.stopDragging(aEvent);
            mMoveHelper.stopDragging();
        }

        protected override void startDraggingObject(GraphObject aObject, CommonTouchSequence aEvent)
        {
            base.startDraggingObject(aObject, aEvent);

            var ellipse = aObject as EllipseGraphObject;
            // Only non-center handles change the shape; a center hit is left to the base class.
            if ((ellipse != null) && (getHitPoint() != null) && (getHitPoint() != ellipse.Center))
            {
                mdMajorAxisOriginal = ellipse.MajorSemiAxis;
                mdMinorAxisOriginal = ellipse.MinorSemiAxis;
                mdAngleOriginal = ellipse.Angle;
            }

            // Cleared on every drag start so a previous drag's axis does not linger, then
            // reconfigured only for non-center handles.
            mMoveHelper.clear();
            if ((getTargetEllipse() != null) && (getHitPoint() != null) && (getHitPoint() != getTargetEllipse().Center))
            {
                mMoveHelper.addMoveAxis(getTargetEllipse().Center, getHitPoint());
                var lstPoints = new List<VertexGraphObject>();
                lstPoints.Add(getHitPoint() as VertexGraphObject);
                mMoveHelper.setRotationPoints(getTargetEllipse().Center, lstPoints);
                // getHitDistance is in screen units and is converted to logical units for the
                // helper.
                mMoveHelper.startDragging(getPoint(), SnapToGrid, Converter.ScreenDistanceToLogical(getHitDistance()));
            }
        }

        protected override void recordObjectUndoRedoChange()
        {
            // In creation mode or for center moves the base recording is used; otherwise the three
            // shape properties form one command.
            if (!getIsCreationModeActive() && (getTargetEllipse() != null) && (getHitPoint() != null) && (getHitPoint() != getTargetEllipse().Center))
            {
                recordUndoRedoChange(Object(), "MajorSemiAxis", mdMajorAxisOriginal, getTargetEllipse().MajorSemiAxis);
                recordUndoRedoChange(Object(), "MinorSemiAxis", mdMinorAxisOriginal, getTargetEllipse().MinorSemiAxis);
                recordUndoRedoChange(Object(), "Angle", mdAngleOriginal, getTargetEllipse().Angle);
                commitUndoRedoCommand();
            }
            else
            {
                base.recordObjectUndoRedoChange();
            }
        }

        protected override void dragPointTo(double adLogicalX, double adLogicalY)
        {
            if (getTargetEllipse() == null)
            {
                base.dragPointTo(adLogicalX, adLogicalY);
                return;
            }

            if ((getHitPoint() != null) && (getHitPoint() != getTargetEllipse().Center))
            {
                var dXPrevious = getPoint().X;
                var dYPrevious = getPoint().Y;

                // The handle target is mdOriginalX/Y plus the drag offset since the start, routed
                // through the helper; mbPointChanged reports whether the handle really moved.
                mMoveHelper.dragTo(mdOriginalX + (adLogicalX - getDragStartXLogical()), mdOriginalY + (adLogicalY - getDragStartYLogical()));
                mbPointChanged = dXPrevious != getPoint().X || dYPrevious != getPoint().Y;

                double dValue = 0;

                if (getHitPoint() == getTargetEllipse().MajorAxisPoint)
                {
                    // For the major axis handle, the distance becomes MajorSemiAxis, raised to at
                    // least MinorSemiAxis so the major stays the longer axis, and Angle follows
                    // the handle.
                    dValue = GeometryTools.pointDistance(getTargetEllipse().Center, getHitPoint());

                    if (dValue < getTargetEllipse().MinorSemiAxis)
                    {
                        dValue = getTargetEllipse().MinorSemiAxis;
                    }
                    
                    getTargetEllipse().MajorSemiAxis = dValue;
                    getTargetEllipse().Angle = GeometryTools.calcSegmentAngle2(getTargetEllipse().Center, getHitPoint());
                }

                else if (getHitPoint() == getTargetEllipse().MinorAxisPoint)
                {
                    // For the minor axis handle, the distance is capped at MajorSemiAxis and Angle
                    // is left unchanged.
                    dValue = GeometryTools.pointDistance(getTargetEllipse().Center, getHitPoint());

                    if (dValue > getTargetEllipse().MajorSemiAxis)
                    {
                        dValue = getTargetEllipse().MajorSemiAxis;
                    }

                    getTargetEllipse().MinorSemiAxis = dValue;
                }

                else if ((getHitPoint() == getTargetEllipse().Focus1) || (getHitPoint() == getTargetEllipse().Focus2))
                {
                    // For a focus handle, the center-to-focus distance c gives a = sqrt(b² + c²)
                    // with b fixed; b = 3 and c = 4 give a = 5.
                    double dXC = GeometryTools.pointDistance(getTargetEllipse().Center, getHitPoint());
                    dValue = System.Math.Sqrt((getTargetEllipse().MinorSemiAxis * getTargetEllipse().MinorSemiAxis) + (dXC * dXC));
                    
                    if (dValue < getTargetEllipse().MinorSemiAxis)
                    {
                        dValue = getTargetEllipse().MinorSemiAxis;
                    }

                    getTargetEllipse().MajorSemiAxis = dValue;
                    getTargetEllipse().Angle = GeometryTools.calcSegmentAngle2(getTargetEllipse().Center, getHitPoint());
                    if (getHitPoint() == getTargetEllipse().Focus2)
                    {
                        // Turned by π so that Angle points away from the dragged Focus2.
                        getTargetEllipse().Angle = getTargetEllipse().Angle - System.Math.PI;
                    }
                }
                getTargetEllipse().CommitChanges();
            }
            else
            {
                base.dragPointTo(adLogicalX, adLogicalY);
            }
        }

        protected override bool hitTestShape(GraphObject aObject, double x, double y, Point aObjectPoint)
        {
            var ellipse = aObject as EllipseGraphObject;
            return hitTestEllipse(ellipse, x, y, aObjectPoint);
        }

        public bool hitTestShape(GraphObject aObject, double x, double y)
        {
            // Public overload without an object point; it passes null.
            return hitTestShape(aObject, x, y, null);
        }

        protected EllipseGraphObject getTargetEllipse()
        {
            // Null when the controlled object is not an ellipse, in which case dragPointTo defers
            // entirely to the base.
            return Object() as EllipseGraphObject;
        }
    }
}
