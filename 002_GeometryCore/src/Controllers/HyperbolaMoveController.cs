/*
 * Drags hyperbola curves on top of the shared shape-move behaviour: hit testing accepts only
 * hyperbola objects, the handles are its two foci when they are shown, and long taps are off. When
 * a drag starts, the equation is saved for undo and the distance a / e is captured. Dragging a
 * focus then rebuilds a and b from the new focus position with that distance fixed, while other
 * drags follow the base. Focus drags skip object and intersection snapping.
 */
using System;
using System.Collections.Generic;
using Geometry.Core.Model;
using Geometry.Core.UI;
using Geometry.Core.Calc;
using Common.Core;
using Common.Core.UndoRedo;
using Geometry.Core.Undo;

namespace Geometry.Core.Controllers
{
    public class HyperbolaMoveController : ShapeMoveController
    {
        private Dictionary<string, double> mOriginalEquation;
        private double mdDirectrix;

        public HyperbolaMoveController()
            : base(false)
        {
            // mType is PlaneCurve, but canHitTestObject below narrows hits to hyperbola objects.
            mType = GraphObjectType.PlaneCurve;
        }

        protected override bool getIsLongTapEnabled()
        {
            return false;
        }

        protected override bool canHitTestObject(GraphObject aObject)
        {
            return aObject is HyperbolaGraphObject;
        }

        protected override List<PointGraphObject> getPoints(GraphObject aObject)
        {
            HyperbolaGraphObject lObject = aObject as HyperbolaGraphObject;
           
            List<PointGraphObject> loResult = new List<PointGraphObject>();

            // With the foci hidden, no handles are returned.
            if (lObject.ShowFocus)
            {
                loResult.Add(lObject.FocusLeft);
                loResult.Add(lObject.FocusRight);
            }

            return loResult;
        }

        protected override bool hitTestShape(GraphObject aObject, double x, double y, Point aObjectPoint)
        {
            return hitTestHyperbola(aObject as HyperbolaGraphObject, x, y, aObjectPoint);
        }

        public bool hitTestShape(GraphObject aObject, double x, double y)
        {
            return hitTestShape(aObject, x, y, null);
        }

        protected override bool isPersistentSnappingEnabled(PointGraphObject aPoint)
        {
            return false;
        }

        protected override bool snapToGraphObjects(Point aPoint, double adScreenX, double adScreenY)
        {
            return false;
        }

        protected override void snapPointCoordinate(Point aPoint)
        {
            // For a focus only Y goes through snapCoordinate here; X is snapped in dragPointTo
            // when SnapToGrid is on.
            if (getIsFocusMoving())
            {
                aPoint.Y = snapCoordinate(aPoint.Y, false);
            }
            else
            {
                base.snapPointCoordinate(aPoint);
            }
        }

        protected override bool snapToObjectIntersections(Point aPoint, double adScreenX, double adScreenY)
        {
            return getIsFocusMoving() ? false : base.snapToObjectIntersections(aPoint, adScreenX, adScreenY);
        }

        protected override void startDraggingObject(GraphObject aObject, CommonTouchSequence aEvent)
        {
            base.startDraggingObject(aObject, aEvent);

            HyperbolaGraphObject loObject = mObject as HyperbolaGraphObject;

            if (loObject != null)
            {
                HyperbolaEquation loEquation = loObject.Equation as HyperbolaEquation;

                mOriginalEquation = loObject.Equation.SaveToDictionary();

                // d = a / getEccentricity() is captured once per drag and held fixed while a focus
                // moves.
                mdDirectrix = loEquation.a / loEquation.getEccentricity();
            }
        }

        protected override void dragPointTo(double adLogicalX, double adLogicalY)
        {
            base.dragPointTo(adLogicalX, adLogicalY);

            HyperbolaGraphObject loCircle = mObject as HyperbolaGraphObject;

            if (getIsFocusMoving())
            {
                if (SnapToGrid)
                    adLogicalX = snapCoordinate(adLogicalX, true);

                HyperbolaEquation loEquation = loCircle.Equation as HyperbolaEquation;

                // With d fixed, a² = d·|x| and b² = a²(a² − d²)/d² give a² + b² = x², so the focal
                // distance equals |x|. Example: d = 2 and x = 8 give a = 4, b = √48 ≈ 6.93, and
                // √(16 + 48) = 8. When r does not exceed d, the equation is left unchanged.
                double r = Math.Sqrt(mdDirectrix * Math.Abs(adLogicalX));
                
                // Check for directrix
                if (!GeometryTools.compareNumbers(r, mdDirectrix) && r > mdDirectrix)
                {
                    loEquation.a = r;
                    loEquation.b = Math.Sqrt(r * r * (r * r - mdDirectrix * mdDirectrix) / (mdDirectrix * mdDirectrix));
                }

                loCircle.CommitChanges();
                Paper.InvalidateObject(loCircle);
            }
            
        }

        protected override void recordObjectUndoRedoChange()
        {
            // When an equation was saved at drag start, undo restores the whole equation instead
            // of the base change.
            if (mOriginalEquation != null)
            {
                recordEquationChange(mOriginalEquation, (mObject as PlaneCurveGraphObject).Equation);
            }
            else
            {
                base.recordObjectUndoRedoChange();
            }
        }

        private HyperbolaGraphObject getHyperbola()
        {
            return mObject as HyperbolaGraphObject;
        }

        private Boolean getIsFocusMoving()
        {
            // Compares the base's hit point by reference with the two focus objects.
            return getHyperbola() != null && (getHitPoint() == getHyperbola().FocusLeft || getHitPoint() == getHyperbola().FocusRight);
        }
    }
}
