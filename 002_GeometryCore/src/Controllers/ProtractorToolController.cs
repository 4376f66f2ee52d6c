/*
 * Drives an on-screen protractor overlay that the user drags, turns and taps. Activate creates a
 * ProtractorObject centered on screen, and Deactivate removes it. startDragging decides which part
 * the touch grabbed and snapshots the protractor's coordinates. Each dragTo then applies the total
 * offset since the drag began to that snapshot, so every step depends only on the start and the
 * current finger position. Dragging the needle rotates it, resizes it or draws a line, depending
 * on NeedleState, and a tap cycles that state.
 */
using System;
using Common.Core;
using Common.Core.UI;
using Common.Core.UndoRedo;
using Geometry.Core.Calc;
using Geometry.Core.Model;
using Geometry.Core.Painters;
using Geometry.Core.UI.Objects;
using Geometry.Core.Undo;

namespace Geometry.Core.Controllers
{
	public class ProtractorToolController : BaseDraggingController
	{
		private MovingPart _movingPart;
		private ProtractorObject _object;
		private GraphLoupeObject _loupe;
		private LineGraphObject _line;

		// Нужен, чтобы запомнить начальные координаты.
		private double _baseStartX;
		private double _baseStartY;
		private double _baseEndX;
		private double _baseEndY;
		private double _centerX;
		private double _centerY;
		private double _needleX;
		private double _needleY;

    /// <summary>
    /// Part grabbed by the current drag. Button can be assigned, but dragTo has no case for it, so
    /// such a drag only invalidates the object.
    /// </summary>
    private enum MovingPart { BaseStart, BaseEnd, Base, Center, Radius, Button }

    public ProtractorToolController()
		{
		}

    public override GraphControllerPriority Priority
    {
      get { return GraphControllerPriority.High; }
    }

		public override void Activate()
		{
			base.Activate();

			_object = new ProtractorObject(Paper.Styles, Paper);

			// Worked placement: on an 800×600 screen, width is 200, so the base runs from screen x
			// 200 to 600 at y 300, the radius equals 200 pixels in logical units, and the needle
			// starts 45 degrees from the base.
			double width = Paper.Converter.ScreenWidth / 4;
			double centerScreenX = Paper.Converter.ScreenWidth / 2;
			double centerScreenY = Paper.Converter.ScreenHeight / 2;
			_object.Angle = Math.PI / 4;
			_object.BaseStartY = Paper.Converter.ScreenYToLogical(centerScreenY);
			_object.BaseEndY = _object.BaseStartY;
			_object.Radius = Paper.Converter.ScreenDistanceToLogical(width);
			_object.BaseStartX = Paper.Converter.ScreenXToLogical(centerScreenX - width);
			_object.BaseEndX = Paper.Converter.ScreenXToLogical(centerScreenX + width);
      _object.NeedleState = ProtractorObject.State.Move;

			Paper.AddItem(_object);
		}

		public override void Deactivate()
		{
			if (_object != null)
			{
				Paper.RemoveItem(_object);
				_object = null;
			}
			HideLoupe();
			base.Deactivate();
		}

		protected override bool canStartDragging(CommonTouchSequence e)
		{
			double x = e.Touches[0].X;
			double y = e.Touches[0].Y;
			// Accepts touches on the base segment, the needle tip or the center-to-needle segment.
			// The base ends and center lie on the base segment, and the button lies on the needle
			// segment.
			return hitTestLineCoordinates(_object.BaseStartX, _object.BaseStartY, _object.BaseEndX, _object.BaseEndY, x, y, false, false)
				|| hitTestPointCoordinates(_object.NeedleX, _object.NeedleY, x, y)
				|| hitTestLineCoordinates(_object.CenterX, _object.CenterY, _object.NeedleX, _object.NeedleY, x, y, false, false);
		}

		protected override void startDragging(CommonTouchSequence e)
		{
			base.startDragging(e);

			double x = e.Touches[0].X;
			double y = e.Touches[0].Y;
			// Point hits are tried in this order, so where parts overlap (a zero radius puts
			// needle and center together) the earlier one wins. Any other accepted touch, such as
			// mid-base or mid-needle, moves the whole base.
			if (hitTestPointCoordinates(_object.NeedleX, _object.NeedleY, x, y))
			{
				_movingPart = MovingPart.Radius;
			}
			else if (hitTestPointCoordinates(_object.CenterX, _object.CenterY, x, y))
			{
				_movingPart = MovingPart.Center;
			}
			else if (hitTestPointCoordinates(_object.BaseStartX, _object.BaseStartY, x, y))
			{
				_movingPart = MovingPart.BaseStart;
			}
			else if (hitTestPointCoordinates(_object.BaseEndX, _object.BaseEndY, x, y))
			{
				_movingPart = MovingPart.BaseEnd;
			}
			else if (hitTestPointCoordinates(_object.ButtonX, _object.ButtonY, x, y))
			{
				_movingPart = MovingPart.Button;
			}
			else
			{
				_movingPart = MovingPart.Base;
			}

			// Запоминаем начальные координаты
			_baseStartX = _object.BaseStartX;
			_baseStartY = _object.BaseStartY;
			_baseEndX = _object.BaseEndX;
			_baseEndY = _object.BaseEndY;
			_centerX = _object.CenterX;
			_centerY = _object.CenterY;
			_needleX = _object.NeedleX;
			_needleY = _object.NeedleY;
		}

    public override Boolean SnapToGrid
    {
      // Reports grid snapping as off while the needle is being dragged, whatever the stored
      // setting; other parts use the base setting.
      get { return base.SnapToGrid && _movingPart != MovingPart.Radius; }
      set { base.SnapToGrid = value; }
    }

		protected override void dragTo(double screenX, double screenY, double logicalX, double logicalY)
		{
			base.dragTo(screenX, screenY, logicalX, logicalY);

			// Nothing moves until the base class reports that dragging has really begun.
			if (!getDidStartDragging())
			{
				return;
			}

			if (getIsLoupeVisible())
			{
				// A loupe is created at most once per drag and only for single-point parts; Base
				// and Radius drags never get one.
				if (_loupe == null)
				{
					switch (_movingPart)
					{
						case MovingPart.BaseEnd:
						case MovingPart.BaseStart:
						case MovingPart.Center:
							_loupe = Paper.CreateLoupe();
							break;
					}
				}
			}

			Point point = new Point(0, 0);
			// Total finger offset in logical units since the drag began, applied to the
			// coordinates captured in startDragging.
			double dX = logicalX - getDragStartXLogical();
			double dY = logicalY - getDragStartYLogical();
			switch (_movingPart)
			{
				// Moves the start end, then mirrors it through the center captured at drag start
				// so the center stays put; with center (0,0) and start snapped to (-3,1), the end
				// becomes (3,-1).
				case MovingPart.BaseStart:
					point.X = _object.BaseStartX;
          point.Y = _object.BaseStartY;
					snapPoint(point, _baseStartX + dX, _baseStartY + dY);
					double angle = GeometryTools.calcSegmentAngle(_centerX, _centerY, point.X, point.Y) - Math.PI;
					double length = GeometryTools.distance(_centerX, _centerY, point.X, point.Y);
					_object.BaseStartX = point.X;
					_object.BaseStartY = point.Y;
          _object.BaseEndX = _centerX + length * Math.Cos(angle);
          _object.BaseEndY = _centerY + length * Math.Sin(angle);
					break;
				// Same as BaseStart with the roles of the two ends swapped.
				case MovingPart.BaseEnd:
          point.X = _object.BaseEndX;
          point.Y = _object.BaseEndY;
					snapPoint(point, _baseEndX + dX, _baseEndY + dY);
          angle = GeometryTools.calcSegmentAngle(_centerX, _centerY, point.X, point.Y) - Math.PI;
          length = GeometryTools.distance(_centerX, _centerY, point.X, point.Y);
          _object.BaseEndX = point.X;
          _object.BaseEndY = point.Y;
          _object.BaseStartX = _centerX + length * Math.Cos(angle);
          _object.BaseStartY = _centerY + length * Math.Sin(angle);
					break;
				// Shifts both base ends by the snapped center's offset from its start position,
				// keeping the base's length and direction.
				case MovingPart.Center:
          point.X = _object.CenterX;
          point.Y = _object.CenterY;
					snapPoint(point, _centerX + dX, _centerY + dY);
          _object.BaseStartX = _baseStartX + point.X - _centerX;
          _object.BaseStartY = _baseStartY + point.Y - _centerY;
          _object.BaseEndX = _baseEndX + point.X - _centerX;
          _object.BaseEndY = _baseEndY + point.Y - _centerY;
					break;
				case MovingPart.Base:
          _object.BaseStartX = _baseStartX + dX;
          _object.BaseStartY = _baseStartY + dY;
          _object.BaseEndX = _baseEndX + dX;
          _object.BaseEndY = _baseEndY + dY;
					break;
				// x and y are the unsnapped needle position implied by the finger; each needle
				// state uses them differently.
				case MovingPart.Radius:
					double x = _needleX + dX;
					double y = _needleY + dY;
					switch (_object.NeedleState)
					{

             // Angle is measured from the base direction. Without an object snap it is rounded to
             // whole degrees and wrapped into [-π, π]; for example, 190.4° rounds to 190° and
             // becomes -170°.
             case ProtractorObject.State.Move:
							snapPoint(point, x, y);
							double ang = GeometryTools.calcSegmentAngle(_object.CenterX, _object.CenterY, point.X, point.Y);
							ang -= _object.BaseAngle;
							if (mSnappedObject == null)
							{
								ang = GeometryTools.roundTo(ang, Math.PI / 180);
								if (ang > Math.PI)
								{
									ang -= 2 * Math.PI;
								}
								else if (ang < -Math.PI)
								{
									ang += 2 * Math.PI;
								}
							}
							_object.Angle = ang;
							break;
            // Only the radius changes: it becomes the distance from the drag-start center to the
            // implied needle point.
            case ProtractorObject.State.Resize:
              double radius = GeometryTools.distance(_centerX, _centerY, x, y);
              _object.Radius = radius;
              break;
            case ProtractorObject.State.Draw:
              // When no line is being drawn, creates a thin line with hidden endpoints starting at
              // the needle and records its addition as its own undo command.
              if (_line == null)
              {
                _line = new LineGraphObject();
                _line.Width = 1;
                _line.Style = DefaultStrokeStyle;
                _line.Color = DefaultShapeColor;
                _line.Start.ShowCoordinates = false;
                _line.Start.PointStyle = PointStyle.None;
                _line.IsStartExtended = false;
                _line.IsEndExtended = false;
                _line.End.ShowCoordinates = false;
                _line.End.PointStyle = PointStyle.None;
                _line.Start.X = _object.NeedleX;
                _line.Start.Y = _object.NeedleY;
                _line.End.X = _line.Start.X;
                _line.End.Y = _line.Start.Y;
                Paper.AddObject(_line);
                UndoRedoCommand command = new UndoRedoCommand();
                AddGraphObjectAtom atom = new AddGraphObjectAtom(Paper, _line);
                command.addAtom(atom);
                Paper.UndoRedoManager.addCommand(command);
              }
              double angle1 = GeometryTools.calcSegmentAngle(_centerX, _centerY, x, y);
              double angle2 = GeometryTools.calcSegmentAngle(_centerX, _centerY, _object.NeedleX, _object.NeedleY);
              // If the finger is at least 90 degrees from the needle, measured the shorter way
              // round, Angle flips by π. For example, a needle at 30° and a finger at 130° differ
              // by 100°, so the needle jumps to the opposite side.
              double angleDiff = System.Math.Abs(angle1 - angle2);
              if (System.Math.Min(angleDiff, 2 * Math.PI - angleDiff) >= Math.PI/2)
              {
                _object.Angle = _object.Angle > 0 ? _object.Angle - Math.PI : _object.Angle + Math.PI;
              }
              // The line end goes on the needle's direction at the finger's distance from the
              // center, and Radius follows, so the needle tip sits on the line end.
              ang = _object.BaseAngle + _object.Angle;
              double lineLength = GeometryTools.distance(_centerX, _centerY, x, y);
              _line.End.X = _centerX + lineLength * System.Math.Cos(ang);
              _line.End.Y = _centerY + lineLength * System.Math.Sin(ang);
              _object.Radius = lineLength;
              _line.CommitChanges();
              Paper.InvalidateObject(_line);
              break;
					}
					break;
			}

			_object.Invalidate();

			// Moves the loupe to the dragged point on each step before calling Capture.
			if (_loupe != null)
			{
				switch (_movingPart)
				{
					case MovingPart.BaseStart:
						_loupe.setLocationX(_object.BaseStartX);
						_loupe.setLocationY(_object.BaseStartY);
						break;
					case MovingPart.BaseEnd:
						_loupe.setLocationX(_object.BaseEndX);
						_loupe.setLocationY(_object.BaseEndY);
						break;
					case MovingPart.Center:
						_loupe.setLocationX(_object.CenterX);
						_loupe.setLocationY(_object.CenterY);
						break;
				}
				_loupe.Capture();
			}
		}

		protected override void stopDragging(CommonTouchSequence e)
		{
      // Moving the base or center ends the drawn line, so the next Draw drag starts a new one. A
      // plain Radius drag keeps it, and a later Draw drag continues the same line.
      if (_movingPart == MovingPart.Base 
        || _movingPart == MovingPart.BaseEnd 
        || _movingPart == MovingPart.BaseStart
        || _movingPart == MovingPart.Center
        )
      {
        _line = null;
      }
      if (isTapCompleted(e))
			{
				// A tap steps NeedleState through the enum order Move, Draw, Resize, wraps back to
				// Move, and also ends any drawn line.
				ProtractorObject.State state = _object.NeedleState;
				state++;
				if (state > ProtractorObject.State.Resize)
				{
          state = ProtractorObject.State.Move;
				}
				_object.NeedleState = state;
        _object.Invalidate();
        _line = null;
			}
			base.stopDragging(e);
			HideLoupe();
		}

		protected override void cancelDragging(CommonTouchSequence aEvent)
		{
			base.cancelDragging(aEvent);
			HideLoupe();
		}

		private void HideLoupe()
		{
			if (_loupe != null)
			{
        Paper.RemoveLoupe(_loupe);
        _loupe = null;
      }
    }

  }
}
