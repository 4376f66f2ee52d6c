/*
 * Builds a line parallel to one the user picks. A touch must land on an existing line, and the new
 * line starts as a copy of it. Each drag then keeps the new end offset from its start by the
 * target's own direction vector. When creation finishes, the two lines are tied by a
 * parallel-lines connection, which is added to the current command.
 */
using System.Collections.Generic;
using Geometry.Core.Model;
using Geometry.Core.Undo;
using Common.Core.UndoRedo;
using Geometry.Core.Calc;
using Geometry.Core.Model.Connections;

namespace Geometry.Core.Controllers
{
    public class ParallelLineController : SlaveLineController
    {
        private LineGraphObject _parallelLine;
        
        public ParallelLineController()
        {
        }
        protected override void applyDefaults()
        {
        }

        protected override bool canStartDragging(Common.Core.CommonTouchSequence aEvent)
        {
            // Dragging begins only when selectLineAtPoint reports a line under the first touch
            // point; otherwise no construction starts.
            return selectLineAtPoint(aEvent.Touches[0].X, aEvent.Touches[0].Y);
        }

        protected override GraphObject createObject()
        {
            LineGraphObject line = new LineGraphObject();
            // Copying the target puts the new line on top of it with the same geometry before any
            // drag moves it; the two fresh labels then replace the copied point names.
            line.Copy(_targetLine);
            List<string> labels = getFreeLabelNames(2, true);
            line.Start.Name = labels[0];
            line.End.Name = labels[1];
            line.CommitChanges();
            _parallelLine = line;
            return line;
        }

        protected override void dragPointTo(double adLogicalX, double adLogicalY)
        {
            base.dragPointTo(adLogicalX, adLogicalY);
            if ((_parallelLine != null) && (_targetLine != null))
            {
                // Adding the target's direction vector keeps the new line parallel and of equal
                // length; for a target from (0,0) to (3,4) and a start at (10,10), the end becomes
                // (13,14).
                _parallelLine.End.X = _parallelLine.Start.X + _targetLine.End.X - _targetLine.Start.X;
                _parallelLine.End.Y = _parallelLine.Start.Y + _targetLine.End.Y - _targetLine.Start.Y;
                _parallelLine.CommitChanges();
            }
        }

        protected override bool isCreationComplete(int aiPointsCount)
        {
            // The point count is ignored: creation is complete as soon as both a target and the
            // new line exist.
            return (_targetLine != null) && (_parallelLine != null);
        }

        protected override void completeNewObject()
        {
            ParallelLinesConnection conn = new ParallelLinesConnection();
            conn.AddObject(_parallelLine);  //new line goes first here
            conn.AddObject(_targetLine);    //old line goes second
            if (_targetLine.TopOwner != _targetLine)
                conn.AddObject(_targetLine.TopOwner);   //polyline goes third
            conn.RecalcMetrics();

            mCommand.addAtom(new CreateGraphConnectionAtom(conn));
            Paper.InvalidateObject(_parallelLine);
            base.completeNewObject();
        }
    }
}
