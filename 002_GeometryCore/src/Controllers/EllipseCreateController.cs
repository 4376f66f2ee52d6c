/*
 * Creates an ellipse by dragging a sequence of hidden helper points, reusing the handle logic it
 * inherits. createObject makes a hidden ellipse, and getPoints lazily adds two or three invisible
 * points to the paper, depending on CreationMode. Each drag moves the hit helper through
 * MovePointTo, where the helper's index in _points decides which ellipse property it sets. The
 * ellipse becomes visible only once enough points define it. Completing or cancelling calls
 * removePoints, which takes the helpers off the paper and clears the list so the next shape gets
 * fresh ones.
 */
using Common.Core;
using Geometry.Core.Model;
using System;
using System.Collections.Generic;

namespace Geometry.Core.Controllers
{
    public class EllipseCreateController : EllipseMoveController
    {
        /// <summary>
        /// Helper points shared by getPoints, MovePointTo and removePoints; their order fixes each
        /// point's role, and the list is null between shapes.
        /// </summary>
        private List<PointGraphObject> _points;

        public EllipseCreateController(EllipseCreationMode mode, bool abSupportRotation = true)
            : base(abSupportRotation)
        {
            // In creation mode the inherited undo recording uses the base behaviour instead of
            // recording axis and angle changes.
            setIsCreationModeActive(true);
            CreationMode = mode;
        }

        public EllipseCreationMode CreationMode { get; set; }

        protected override List<PointGraphObject> getPoints(GraphObject aObject)
        {
            EllipseGraphObject ellipse = aObject as EllipseGraphObject;
            if (!Paper.AssignLabels)
            {
                ellipse.Focus1.Name = string.Empty;
                ellipse.Focus2.Name = string.Empty;
            }

            if (_points == null)
            {
                _points = new List<PointGraphObject>();

                // TwoFoci needs two points; every other mode uses a third.
                var pointCount = (CreationMode == EllipseCreationMode.TwoFoci) ? 2 : 3;
                for (var i = 0; i < pointCount; i++)
                {
                    var point = new PointGraphObject();
                    point.Color = DefaultShapeColor;
                    point.Width = DefaultStrokeWidth;
                    point.PointStyle = PointStyle.Empty;
                    point.Visible = false;

                    _points.Add(point);
                    // Added to the paper so they can be hit and dragged; removePoints has to take
                    // them off again.
                    Paper.AddObject(point);
                }
            }

            return _points;
        }

        protected override GraphObject createObject()
        {
            var ellipse = new EllipseGraphObject();
            // Only the center gets a free label name, and the ellipse stays hidden until
            // MovePointTo has enough input.
            var names = getFreeLabelNames(1, true);
            ellipse.Center.Name = names[0];
            ellipse.Visible = false;
            return ellipse;
        }

        protected override void startDraggingObject(GraphObject aObject, CommonTouchSequence aEvent)
        {
            base.startDraggingObject(aObject, aEvent);

            // do not select object while moving the point
            Paper.Selection.unselect(aObject);
        }

        protected override void startDragging(CommonTouchSequence aEvent)
        {
            base.startDragging(aEvent);

            // Selects the hit helper and jumps it to the touch position, so a point lands where
            // the finger went down before any movement.
            getHitPoint().Selected = true;
            MovePointTo(new Point(Converter.ScreenXToLogical(aEvent.Touches[0].X), Converter.ScreenYToLogical(aEvent.Touches[0].Y)));
            Paper.InvalidateObject(getHitPoint());
        }

        protected override void dragPointTo(double adLogicalX, double adLogicalY)
        {
            MovePointTo(new Point(adLogicalX, adLogicalY));
        }

        public override void cancelNewShape()
        {
            base.cancelNewShape();

            removePoints();
        }

        protected override void completeNewObject()
        {
            base.completeNewObject();

            removePoints();
        }

        private void removePoints()
        {
            if (_points != null)
            {
                foreach (var point in _points)
                {
                    Paper.RemoveObject(point, null);
                }

                _points = null;
            }
        }

        private void MovePointTo(Point pt)
        {
            var point = getHitPoint();
            // snapPoint may adjust pt, so the helper takes the snapped coordinates.
            snapPoint(pt, pt.X, pt.Y);
            point.X = pt.X;
            point.Y = pt.Y;

            var i = _points.IndexOf(point);
            var ellipse = getTargetEllipse();
            if (CreationMode == EllipseCreationMode.TwoFoci)
            {
                // In TwoFoci mode the second point sets MajorAxisPoint and moveAxis derives the
                // rest; the first point sets Center and shows the ellipse.
                if (i == 1)
                {
                    ellipse.MajorAxisPoint.X = pt.X;
                    ellipse.MajorAxisPoint.Y = pt.Y;
                    moveAxis();
                }
                else
                {
                    ellipse.Visible = true;
                    ellipse.Center.X = pt.X;
                    ellipse.Center.Y = pt.Y;
                    ellipse.CommitChanges();
                }
            }
            else if (CreationMode == EllipseCreationMode.TwoFociPoint)
            {
                if (i == 1)
                {
                    // Center is the midpoint of the first two points and Angle follows the line
                    // through them; moving only the first point changes nothing here.
                    ellipse.Center.X = (_points[0].X + _points[1].X) / 2;
                    ellipse.Center.Y = (_points[0].Y + _points[1].Y) / 2;
                    ellipse.Angle = Geometry.Core.Calc.GeometryTools.calcSegmentAngle2(_points[0], _points[1]);
                }
                else if (i == 2)
                {
                    // f is half the distance between the first two points, and a is half the sum
                    // of the third point's distances to them, since points on an ellipse have
                    // distance sum 2a. Example: (0,0), (6,0), (3,4) give f = 3, a = (5 + 5) / 2 =
                    // 5, b = sqrt(25 − 9) = 4.
                    double f = Geometry.Core.Calc.GeometryTools.pointDistance(_points[0], _points[1]) / 2;
                    double a = (Geometry.Core.Calc.GeometryTools.pointDistance(_points[0], _points[2]) + Geometry.Core.Calc.GeometryTools.pointDistance(_points[1], _points[2])) / 2;

                    //a and b
                    double b;

                    if (a > f)
                    {
                        b = Math.Sqrt(a * a - f * f);
                    }
                    else
                    {
                        // When a does not exceed f, as for a third point on the segment between
                        // the first two, the value becomes the minor semi-axis and the major one
                        // is rebuilt from it, avoiding the b = 0 that sqrt(a² − f²) would give.
                        b = a;
                        a = Math.Sqrt(b * b + f * f);
                    }

                    ellipse.MajorSemiAxis = a;
                    ellipse.MinorSemiAxis = b;
                    
                    ellipse.Visible = true;
                    ellipse.CommitChanges();
                }
            }
            else if (CreationMode == EllipseCreationMode.CenterMajorAxisPoint)
            {
                if (i == 0)
                {
                    ellipse.Center.X = _points[0].X;
                    ellipse.Center.Y = _points[0].Y;
                }
                else if (i == 1)
                {
                    ellipse.MajorSemiAxis = Geometry.Core.Calc.GeometryTools.pointDistance(_points[0], _points[1]);
                    ellipse.Angle = Geometry.Core.Calc.GeometryTools.calcSegmentAngle2(_points[0], _points[1]);
                }
                else if (i == 2)
                {
                    // Moves the third point into the ellipse's frame: translated so the center is
                    // the origin, then rotated by Angle.
                    var ptTest = new Point(_points[2].X, _points[2].Y);
                    ptTest.X -= ellipse.Center.X;
                    ptTest.Y -= ellipse.Center.Y;
                    Geometry.Core.Calc.GeometryTools.rotatePoint(ptTest, ellipse.Angle);
                    // A point on the major axis (local Y equal to 0) cannot define the minor axis
                    // and is ignored.
                    if (!Geometry.Core.Calc.GeometryTools.compareNumbers(ptTest.Y, 0))
                    {
                        // Solves x²/a² + y²/b² = 1 for b. Example: a = 5 and local point (3, 2)
                        // give inter = 0.64 and b = 2 / 0.8 = 2.5. At inter = 0 the division
                        // yields infinity, which the next check rejects.
                        var inter = 1 - ptTest.X * ptTest.X / (ellipse.MajorSemiAxis * ellipse.MajorSemiAxis);
                        if (inter >= 0)
                        {
                            var val = Math.Abs(ptTest.Y) / Math.Sqrt(inter);
                            // The minor axis is accepted only when shorter than the major;
                            // otherwise the ellipse keeps its previous minor axis and visibility.
                            if (val < ellipse.MajorSemiAxis)
                            {
                                ellipse.MinorSemiAxis = val;
                                
                                ellipse.Visible = true;
                                ellipse.CommitChanges();
                            }
                        }
                    }
                   
                }
            }
        }

        /// <summary>
        /// A Center-to-MajorAxisPoint distance of 8 gives semi-axes 8 and 4, the minor being a
        /// provisional half of the major.
        /// </summary>
        private void moveAxis()
        {
            getTargetEllipse().Angle = Geometry.Core.Calc.GeometryTools.calcSegmentAngle2(getTargetEllipse().Center, getTargetEllipse().MajorAxisPoint);
            getTargetEllipse().MajorSemiAxis = Geometry.Core.Calc.GeometryTools.pointDistance(getTargetEllipse().Center, getTargetEllipse().MajorAxisPoint);
            getTargetEllipse().MinorSemiAxis = getTargetEllipse().MajorSemiAxis / 2;
            getTargetEllipse().CommitChanges();
        }
    }
}
