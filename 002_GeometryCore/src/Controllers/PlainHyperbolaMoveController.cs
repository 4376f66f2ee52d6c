/*
 * Lets the user drag a hyperbola with coefficients a, b and c and centre (-b, c), either whole or
 * by one of its two vertices, and records the edit for undo. startDraggingObject saves the
 * equation as a dictionary. dragTo shifts the centre by applying the pointer's offset to the saved
 * b and c. dragPointTo recomputes a from where the dragged vertex lands on the line through the
 * centre. recordObjectUndoRedoChange compares the saved dictionary with the final equation;
 * snapping to other objects is off, and vertex drags skip coordinate and intersection snapping.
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
    public class PlainHyperbolaMoveController : ShapeMoveController
    {
        /// <summary>
        /// Equation values at drag start; dragTo works from these so offsets do not pile up frame
        /// by frame, and while non-null, undo records an equation change.
        /// </summary>
        private Dictionary<string, double> mOriginalEquation;

        public PlainHyperbolaMoveController()
            : base(false)
        {
            this.mType = GraphObjectType.PlaneCurve;
        }
        protected override bool getIsLongTapEnabled()
        {
            return false;
        }
        protected override bool canHitTestObject(GraphObject aObject)
        {
            return aObject is PlainHyperbolaGraphObject;
        }
        protected override List<PointGraphObject> getPoints(GraphObject aObject)
        {
            PlainHyperbolaGraphObject lPlainHyperbola = aObject as PlainHyperbolaGraphObject;
            List<PointGraphObject> lList = new List<PointGraphObject>();
            // Both vertices are offered as draggable points, and dragging either one changes only
            // a.
            lList.Add(lPlainHyperbola.VertexLeft);
            lList.Add(lPlainHyperbola.VertexRight);
            return lList;
        }
        protected override bool hitTestShape(GraphObject aObject, double x, double y, Point aObjectPoint)
        {
            PlainHyperbolaGraphObject lPlainHyperbola = aObject as PlainHyperbolaGraphObject;
            return hitTestPlainHyperbola(lPlainHyperbola, x, y, aObjectPoint);
        }
        public bool hitTestShape(GraphObject aObject, double x, double y)
        {
            return hitTestShape(aObject, x, y, null);
        }
        protected override void startDraggingObject(GraphObject aObject, CommonTouchSequence aEvent)
        {
            base.startDraggingObject(aObject, aEvent);
            PlainHyperbolaGraphObject lPlainHyperbola = mObject as PlainHyperbolaGraphObject;
            if (lPlainHyperbola != null)
            {
                mOriginalEquation = lPlainHyperbola.Equation.SaveToDictionary();
              
            }
        }
        protected override void dragTo(double adScreenX, double adScreenY, double adLogicalX, double adLogicalY)
        {
            PlainHyperbolaGraphObject lPlainHyperbola = mObject as PlainHyperbolaGraphObject;
            if(getHitPoint() == null && lPlainHyperbola != null)
            {
                double ldX = adLogicalX - getDragStartXLogical();
                double ldY = adLogicalY - getDragStartYLogical();
                if (SnapToGrid)
                {
                    ldX = snapCoordinate(ldX, true);
                    ldY = snapCoordinate(ldY, false);
                }
                PlainHyperbolaEquation lEquation = lPlainHyperbola.Equation as PlainHyperbolaEquation;
                // The centre is (-b, c), so b moves against the X offset. Example: a saved b of 1
                // and c of 0 put the centre at (-1, 0); an offset of (2, 3) gives b -1 and c 3,
                // which moves the centre to (1, 3).
                lEquation.b = mOriginalEquation["b"] - ldX;
                lEquation.c = mOriginalEquation["c"] + ldY;
                lPlainHyperbola.CommitChanges();
                base.dragTo(adScreenX, adScreenY, adLogicalX, adLogicalY);
                Paper.InvalidateObject(lPlainHyperbola);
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
            PlainHyperbolaGraphObject lPlainHyperbola = mObject as PlainHyperbolaGraphObject;
            if(getIsVertexMoving())
            {
                PlainHyperbolaEquation lPlainHyperbolaEquation = lPlainHyperbola.Equation as PlainHyperbolaEquation;

                LineEquation lLine = new LineEquation();
                lLine.K = lPlainHyperbolaEquation.a < 0 ? -1 : 1;
                // The vertices lie on the line y = k(x + b) + c through the centre (-b, c) with slope
                // k, which is 1 for a positive a and -1 for a negative one.
                lLine.B = lLine.K * lPlainHyperbolaEquation.b + lPlainHyperbolaEquation.c;

                // The pointer is projected onto that line so the vertex stays on it. Example: with
                // b 0, c 0 and a positive a, the line is y = x, and a pointer at (3, 1) projects
                // to (2, 2).
                Point lVertex = GeometryTools.projectPointToLineByEquation(adLogicalX, adLogicalY, lLine);

                // This is y = a / (x + b) + c solved for a at the projected vertex; in the example
                // above, a = 2 * 2 = 4. A zero product, which the centre itself would give, is
                // skipped, so a keeps its last value.
                double ldA = (lVertex.Y - lPlainHyperbolaEquation.c) * (lVertex.X + lPlainHyperbolaEquation.b);
                if (!GeometryTools.compareNumbers(ldA, 0))
                {
                    lPlainHyperbolaEquation.a = ldA;
                }
                lPlainHyperbola.CommitChanges();
                Paper.InvalidateObject(lPlainHyperbola);
             }

       }
        protected override  void recordObjectUndoRedoChange()
        {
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
            // Vertex positions come from the projection in dragPointTo, so grid snapping is
            // skipped for them.
            if(!getIsVertexMoving())
            {
                base.snapPointCoordinate(aPoint);
            }
        }
        protected override bool snapToObjectIntersections(Point aPoint, double adScreenX, double adScreenY)
        {
            return getIsVertexMoving() ? false : base.snapToObjectIntersections(aPoint, adScreenX, adScreenY);
        }
        private bool getIsVertexMoving()
        {
            // Any hit point counts as a vertex, since getPoints offers only the two vertices.
            return getHitPoint() != null;
        }
    }
}
