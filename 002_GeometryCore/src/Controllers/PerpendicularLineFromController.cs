/*
 * Constructs a perpendicular from a freely placed point to an existing line. The first touch
 * places the start of a new line. While that single point is held, movement does not drag it;
 * instead it keeps looking for a line under the finger, and each line found moves the new end to
 * the projection of the start onto that line. Creation counts as done once a target is set. The
 * two lines are then tied by a perpendicular-lines connection added to the current command, and
 * the controller's target and new-line fields are cleared.
 */
using System.Collections.Generic;
using Geometry.Core.Model;
using Common.Core.UndoRedo;
using Geometry.Core.Undo;
using Geometry.Core.Calc;
using Geometry.Core.Model.Connections;

namespace Geometry.Core.Controllers
{
    public class PerpendicularLineFromController : SlaveLineController
    {
        private LineGraphObject _perpendicular;

        public PerpendicularLineFromController()
        {
        }

        protected override bool getIsShapeInitialized()
        {
            return false;
        }

        protected override bool canStartDragging(Common.Core.CommonTouchSequence aEvent)
        {
            // Any touch may start a drag, since the start point is placed freely and the target
            // line is chosen afterwards.
            return true;
        }

        protected override GraphObject createObject()
        {
            LineGraphObject res = new LineGraphObject();
            // Only the start gets a free label; the end lies on the target line and stays unnamed.
            List<string> labels = getFreeLabelNames(1, true);
            res.Start.Name = labels[0];
            res.Start.Label.AxisAngle = 270;
            res.Start.ShowCoordinates = false;
            res.End.Name = string.Empty;
            res.End.ShowCoordinates = false;
            res.End.Label.AxisAngle = 270;
            res.Style = DefaultStrokeStyle;
            res.IsStartExtended = false;
            res.IsEndExtended = false;
            res.ExtensionStyle = DefaultStrokeStyle;
            res.ShowLength = false;
            _perpendicular = res;
            _newLine = res;
            return res;
        }

        protected override bool isCreationComplete(int aiPointsCount)
        {
            // Completion depends only on whether a target line has been chosen, not on how many
            // points were placed.
            return _targetLine != null;
        }

        protected override void completeNewObject()
        {
            // The connection is skipped when no target was found or when the line found under the
            // finger was the new line itself.
            if ((_targetLine != null) && (_perpendicular != null) && (_targetLine != _perpendicular))
            {
                PerpendicularLinesConnection conn = new PerpendicularLinesConnection();
                conn.AddObject(_perpendicular); //new line goes first here
                conn.AddObject(_targetLine);    //old line goes second
                if (_targetLine.TopOwner != _targetLine)
                    conn.AddObject(_targetLine.TopOwner);   //polyline goes third
                conn.RecalcMetrics();

                mCommand.addAtom(new CreateGraphConnectionAtom(conn));
            }

            if (_perpendicular != null)
                _perpendicular.IsUnderConstruction = false;
            Paper.InvalidateObject(_perpendicular);
            // Clearing the target and new-line references keeps the next construction from reusing
            // this one's lines.
            _targetLine = null;
            _newLine = null;
            base.completeNewObject();
        }

        protected override void startDragging(Common.Core.CommonTouchSequence aEvent)
        {
            base.startDragging(aEvent);
            // The initial touch may already lie on a line, so the target is looked for right away
            // rather than only on the first move.
            SelectTargetLine(aEvent.Touches[0].X, aEvent.Touches[0].Y); 
        }

        protected override void dragTo(double adScreenX, double adScreenY, double adLogicalX, double adLogicalY)
        {
            // With exactly one point placed, movement re-targets instead of dragging a point, so
            // the perpendicular follows whichever line is under the finger.
            if ((getPointCounter() == 1) && (_perpendicular != null))
                SelectTargetLine(adScreenX, adScreenY);
            else
                base.dragTo(adScreenX, adScreenY, adLogicalX, adLogicalY);
        }

        private void SelectTargetLine(double x, double y)
        {
            if ((getPointCounter() == 1) && (_perpendicular != null) && selectLineAtPoint(x, y))
            {
                // The end is the projection of the start onto the target line through its two
                // endpoints; for a start at (2,5) and a target from (0,0) to (10,0), the end
                // becomes (2,0).
                var pt = GeometryTools.projectPointToLine(_perpendicular.Start.X,
                                                                        _perpendicular.Start.Y, _targetLine.Start.X,
                                                                        _targetLine.Start.Y, _targetLine.End.X,
                                                                        _targetLine.End.Y);
                if (pt != null)
                {
                    // The new line takes over the target's color, width and style, so it is drawn
                    // like the line it is dropped on.
                    _perpendicular.Color = _targetLine.Color;
                    _perpendicular.Width = _targetLine.Width;
                    _perpendicular.Style = _targetLine.Style;
                    _perpendicular.End.X = pt.X;
                    _perpendicular.End.Y = pt.Y;
                    _perpendicular.CommitChanges();
                    Paper.InvalidateObject(_perpendicular);
                }
            }
        }
    }
}
