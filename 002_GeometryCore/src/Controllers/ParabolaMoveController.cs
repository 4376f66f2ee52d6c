/*
 * Lets the user drag a parabola on the paper, either whole or by its focus, and records the edit
 * for undo. When a drag starts, startDraggingObject saves the equation as a dictionary along with
 * the vertex and focus distance. dragTo moves the vertex by the pointer's offset from the drag
 * start and keeps that distance. dragPointTo, when the focus is the hit point, keeps the saved
 * vertex and changes only the focus distance. recordObjectUndoRedoChange compares the saved
 * dictionary with the final equation; snapping to other objects is off, and the focus snaps on Y
 * only.
 */
using System.Collections.Generic;
using Geometry.Core.Model;
using Common.Core.UndoRedo;
using Geometry.Core.Model.Connections;
using Common.Core;
using Geometry.Core.Calc;
using Geometry.Core.Undo;

namespace Geometry.Core.Controllers
{
    public class ParabolaMoveController : ShapeMoveController
    {
        /// <summary>
        /// Equation values captured at drag start; while non-null, undo is recorded as an equation
        /// change instead of through the base class.
        /// </summary>
        private Dictionary<string, double> mOriginalEquation;
        /// <summary>
        /// Vertex and focus distance at drag start; each drag frame is computed from these, not
        /// from the already moved curve, so offsets do not pile up frame by frame.
        /// </summary>
        private Point mVertexStart;
        private double mdFocusDistance;
        public ParabolaMoveController() : base(false)
        {
            this.mType = GraphObjectType.PlaneCurve;
        }
        protected override bool getIsLongTapEnabled()
        {
            return false;
        }
        protected override bool canHitTestObject(GraphObject aObject)
        {
            return aObject is ParabolaGraphObject;
        }
        protected override List<PointGraphObject> getPoints(GraphObject aObject)
        {
            ParabolaGraphObject lParabola = aObject as ParabolaGraphObject;
            List<PointGraphObject> lList = new List<PointGraphObject>();
            // Only a visible focus is offered as a draggable point, so a parabola with ShowFocus
            // off can only be moved whole.
            if (lParabola.ShowFocus)
            {
                lList.Add(lParabola.Focus);
            }
            return lList;
        }
        protected override bool hitTestShape(GraphObject aObject, double x, double y, Point aObjectPoint)
        {
            ParabolaGraphObject lParabola = aObject as ParabolaGraphObject;
            return hitTestParabola(lParabola, x, y, aObjectPoint);
        }
        public bool hitTestShape(GraphObject aObject, double x, double y)
        {
            return hitTestShape(aObject, x, y, null);
        }
        protected override void startDraggingObject(GraphObject aObject, CommonTouchSequence aEvent)
        {
            base.startDraggingObject(aObject, aEvent);
            ParabolaGraphObject lParabola = mObject as ParabolaGraphObject;
            if (lParabola != null)
            {
                mOriginalEquation = lParabola.Equation.SaveToDictionary();
                mVertexStart = (lParabola.Equation as ParabolaEquation).Vertex;
                mdFocusDistance = (lParabola.Equation as ParabolaEquation).FocusDistance;
            }
        }
        protected override void dragTo(double adScreenX, double adScreenY, double adLogicalX, double adLogicalY)
        {
            ParabolaGraphObject lParabola = mObject as ParabolaGraphObject;
            // No hit point means the curve itself was grabbed. Example: a vertex starting at (1,
            // 2), with the drag starting at (0, 0) and the pointer now at (3, -1), gives offsets 3
            // and -1, so the vertex moves to (4, 1) with the same focus distance.
            if(getHitPoint() == null && lParabola != null)
            {
                double ldX = adLogicalX - getDragStartXLogical();
                double ldY = adLogicalY - getDragStartYLogical();
                
                // The offset is snapped, not the absolute position, so the vertex moves by whole
                // grid steps from where it started.
                if (SnapToGrid)
                {
                    ldX = snapCoordinate(ldX, true);
                    ldY = snapCoordinate(ldY, false);
                }
                ParabolaEquation lParabolaEquation = lParabola.Equation as ParabolaEquation;
                lParabolaEquation.MoveVertex(mVertexStart.X + ldX, mVertexStart.Y + ldY, mdFocusDistance);
                lParabola.CommitChanges();
                base.dragTo(adScreenX, adScreenY, adLogicalX, adLogicalY);
                Paper.InvalidateObject(lParabola);
                Paper.Selection.invalidateSelection();
              
            }
            else
            {
                base.dragTo(adScreenX, adScreenY, adLogicalX, adLogicalY);
            }
        }
        protected override void dragPointTo(double adLogicalX, double adLogicalY)
        {
            base.dragPointTo(adLogicalX, adLogicalY);
            ParabolaGraphObject lParabola = mObject as ParabolaGraphObject;
            if(getIsFocusMoving())
            {
                ParabolaEquation lParabolaEquation = lParabola.Equation as ParabolaEquation;

                // Only the focus's Y is used, and the new distance is its height above the saved
                // vertex. Example: with the vertex at (1, 2), dragging the focus to Y 5 gives 3,
                // and to Y 0 gives -2. A focus level with the vertex would give zero, so the
                // equation is left unchanged in that case.
                if (!GeometryTools.compareNumbers(getHitPoint().Y, mVertexStart.Y))
                {
                    lParabolaEquation.MoveVertex(mVertexStart.X, mVertexStart.Y, getHitPoint().Y - mVertexStart.Y);
                }
                
                lParabola.CommitChanges();
                Paper.InvalidateObject(lParabola);
             }

       }
       protected override  void recordObjectUndoRedoChange()
        {
            // Set only when startDraggingObject saw a parabola; the saved dictionary is the
            // "before" side of the recorded change.
            if ( mOriginalEquation != null)
            {
                recordEquationChange(mOriginalEquation, (mObject as PlaneCurveGraphObject).Equation);
            }
            else
            {
                base.recordObjectUndoRedoChange();
            }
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
            // While the focus is dragged only Y is snapped, since dragPointTo reads nothing else;
            // other points use the base snapping.
            if(getIsFocusMoving())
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
        private bool getIsFocusMoving()
        {
            // True only when the grabbed point is this parabola's own focus object, compared by
            // reference.
            return mObject is ParabolaGraphObject && getHitPoint() == (mObject as ParabolaGraphObject).Focus;
        }
    }
}
