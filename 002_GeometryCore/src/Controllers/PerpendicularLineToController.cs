/*
 * Builds a line perpendicular to an existing line chosen by touch. A drag may only start over a
 * line hit at a known point. createObject then copies that target, names the copy's ends with free
 * labels, puts its start at the hit point and sets its end through RecalcLineEnd. Each drag step
 * may switch to another line under the finger and slides the start along the target by projection.
 * On completion the two lines are tied by a perpendicularity connection recorded in the undo
 * command.
 */
using System.Collections.Generic;
using Common.Core;
using Common.Core.UndoRedo;
using Geometry.Core.Model;
using Geometry.Core.Model.Connections;
using Geometry.Core.Painters;
using Geometry.Core.Undo;
using Geometry.Core.Calc;
using System;

namespace Geometry.Core.Controllers
{
	public class PerpendicularLineToController : SlaveLineController
	{
		private LineGraphObject _perpendicular;

		public PerpendicularLineToController()
			: base()
		{
		}

		protected override bool canStartDragging(CommonTouchSequence aEvent)
		{
			return selectLineAtPoint(aEvent.Touches[0].X, aEvent.Touches[0].Y) && _linePoint != null;
		}

		protected override GraphObject createObject()
		{
			LineGraphObject line = new LineGraphObject();
			line.Copy(_targetLine);
			List<String> mNames = getFreeLabelNames(2, true);
			line.Start.Name = mNames[0];
			line.End.Name = mNames[1];
			// _linePoint holds the hit point in screen units, so it is converted to logical units
			// before use.
			line.Start.X = Converter.ScreenXToLogical(_linePoint.X);
			line.Start.Y = Converter.ScreenYToLogical(_linePoint.Y);
			RecalcLineEnd(line);
			line.CommitChanges();
			_perpendicular = line;
			_newLine = line;
			return line;
		}

		/// <summary>
		/// Puts the end half the target's length away, at the target's angle minus 90 degrees; for
		/// example, a 4-unit target at angle 0 gives an end 2 units from the start in direction
		/// -π/2.
		/// </summary>
		private void RecalcLineEnd(LineGraphObject line)
		{
			double length = GeometryTools.lengthSegment(_targetLine) / 2;
			double angle = GeometryTools.calcSegmentAngle2(_targetLine.Start, _targetLine.End);
			angle -= Math.PI / 2;
			line.End.X = line.Start.X + length * Math.Cos(angle);
			line.End.Y = line.Start.Y + length * Math.Sin(angle);
		}

    protected override void dragTo(double adScreenX, double adScreenY, double adLogicalX,
                                   double adLogicalY)
		{
			// May replace _targetLine with another line under the finger; if no other line is hit,
			// the current target stays.
			selectLineAtPoint(adScreenX, adScreenY);
      base.dragTo(adScreenX, adScreenY, adLogicalX, adLogicalY);
		}

		protected override void dragPointTo(double adLogicalX, double adLogicalY)
		{
      base.dragPointTo(adLogicalX, adLogicalY);
      // Projection keeps the start on the target's line; a null projection leaves the start where
      // it was.
      if (_perpendicular != null && _targetLine != null)
      {
        Point point = GeometryTools.projectPointToLine(adLogicalX, adLogicalY, _targetLine.Start.X,
                                      _targetLine.Start.Y, _targetLine.End.X, _targetLine.End.Y);
        if (point != null)
        {
          _perpendicular.Start.X = point.X;
          _perpendicular.Start.Y = point.Y;
          RecalcLineEnd(_perpendicular);
          _perpendicular.CommitChanges();
        }
      }
		}

		protected override bool isCreationComplete(int aiPointsCount)
		{
			return _targetLine != null && _perpendicular != null;
		}

		protected override void applyDefaults()
		{
    }

		protected override void completeNewObject()
		{
      if (_targetLine != null && _perpendicular != null && _targetLine != _perpendicular)
      {
        PerpendicularLinesConnection connection = new PerpendicularLinesConnection();
        connection.AddObject(_perpendicular);
        connection.AddObject(_targetLine);
        // When the target belongs to a larger shape, that owning shape also joins the connection.
        if (_targetLine.TopOwner != _targetLine)
        {
          connection.AddObject(_targetLine.TopOwner);
        }
        connection.RecalcMetrics();
        mCommand.addAtom(new CreateGraphConnectionAtom(connection));
      }
		  if (_perpendicular != null)
		  {
		    _perpendicular.IsUnderConstruction = false;
		  }
			Paper.InvalidateObject(_perpendicular);
			_targetLine = null;
			_newLine = null;
			base.completeNewObject();
		}
	}
}
