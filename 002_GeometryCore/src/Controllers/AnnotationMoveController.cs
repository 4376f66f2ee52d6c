/*
 * Moves, resizes and pins text annotations. Hit testing sorts a touch into a corner or the body
 * and stores the part in _hitPart, which notifyObjectClicked and dragTo read later.
 * startDraggingObject records the original position and size and opens an undo command.
 * stopDragging records each changed property into that command, and cancelDragging restores the
 * saved values. Pinned annotations keep logical coordinates, so they are converted to screen for
 * dragging and back afterwards. Unpinned annotations use their X and Y as screen values directly.
 */
using System;
using Geometry.Core.Model;
using Geometry.Core.Calc;
using Geometry.Core.Painters;
using Geometry.Core.UI.Objects;
using Geometry.Core.Undo;
using Common.Core;
using Common.Core.Resources;
using Common.Core.UndoRedo;


namespace Geometry.Core.Controllers
{
	public class AnnotationMoveController : GraphObjectDraggingController
	{
		/// <summary>
		/// Last part found by hitTestObject; it stays set until the next successful hit.
		/// </summary>
		private TextHitPart _hitPart;
		private double _originalX;
		private double _originalY;
		/// <summary>
		/// Start position in screen space: the same as _originalX/_originalY for unpinned text,
		/// converted from logical for pinned text.
		/// </summary>
		private double _originalScreenX;
		private double _originalScreenY;
		private double _originalWidth;
		private double _originalHeight;

		public AnnotationMoveController () : base(GraphObjectType.TextAnnotation)
		{
		}

		public override GraphControllerPriority Priority
		{
			get { return GraphControllerPriority.Medium; }
		}

		protected override bool hitTestObject(GraphObject aObject, double x, double y, Point aObjectPoint)
		{
			if (aObject.Type != GraphObjectType.TextAnnotation)
				return false;
			
			TextAnnotationGraphObject text = aObject as TextAnnotationGraphObject;
			
			Point origin = AnnotationObjectEntry.GetScreenLocation(text, Paper.Converter);
			// Sign that turns the text height into a screen offset toward the bottom edge,
			// whichever way the screen's y axis runs.
			double yDir = -Paper.Converter.ScreenVerticalDirection;
			
			TextHitPart hitPart = TextHitPart.Undefined;
			// Corners are tested before the body, so a touch near a corner always resizes or pins
			// instead of moving. The top-right corner is the pin toggle.
			if (hitTestPointScreen(x, y, origin.X, origin.Y))
				hitPart = TextHitPart.TopLeft;
			else if (hitTestPointScreen(x, y, origin.X + text.Width, origin.Y))
				hitPart = TextHitPart.Pin;
			else if (hitTestPointScreen(x, y, origin.X, origin.Y + text.Height * yDir))
				hitPart = TextHitPart.BottomLeft;
			else if (hitTestPointScreen(x, y, origin.X + text.Width, origin.Y + text.Height * yDir))
				hitPart = TextHitPart.BottomRight;
			else if (x >= origin.X && x < origin.X + text.Width)
			{
				// The body test runs downward from the origin when yDir is positive and upward
				// when it is negative, so the box is covered either way.
				if (yDir > 0 && y >= origin.Y && y < origin.Y + text.Height ||
					yDir < 0 && y <= origin.Y && y >= origin.Y - text.Height)
					hitPart = TextHitPart.Whole;
			}
			
			bool result = (hitPart != TextHitPart.Undefined);
			if (result && aObjectPoint != null) {
				aObjectPoint.X = x;
				aObjectPoint.Y = y;
			}

			// This is a hack for notifyObjectClicked()
			if (result) {
				_hitPart = hitPart;
			}
			
			return result;
		}
				
		protected override void notifyObjectClicked() {
			if (TextObject != null) {
				TextObject.Selected = true;
				Paper.Selection.clear();
				Paper.Selection.select(TextObject);
				Paper.InvalidateObject(TextObject);
			}
			
			// A click on the pin corner toggles pinning instead of the base click handling.
			if (_hitPart == TextHitPart.Pin) {
				TogglePinned();
			}
			else {
				base.notifyObjectClicked();
			}
		}
		
		protected override void startDraggingObject(GraphObject aObject, CommonTouchSequence aEvent)
		{
			base.startDraggingObject(aObject, aEvent);
			
			if (TextObject != null) {
				_originalX = TextObject.X;
				_originalY = TextObject.Y;
				
				_originalScreenX = TextObject.X;
				_originalScreenY = TextObject.Y;
				// Pinned text stores logical coordinates, so its start is converted to screen,
				// because dragTo works in screen units.
				if (TextObject.IsPinned) {
					_originalScreenX = Converter.LogicalXToScreen(_originalX);
					_originalScreenY = Converter.LogicalYToScreen(_originalY);
				}
			
				_originalWidth = TextObject.Width;
				_originalHeight = TextObject.Height;
				
				TextObject.Selected = true;
				Paper.Selection.clear();
				Paper.Selection.select(TextObject);
			}
			
			// Opened here and closed in stopDragging, so a whole drag undoes as one step.
			startUndoRedoCommand();
		}
		
		protected override void stopDragging(CommonTouchSequence aEvent)
		{
			if (TextObject != null) {
				// Only properties that actually changed are recorded, so a tap without movement
				// adds no changes.
				if (!GeometryTools.compareNumbers(_originalX, TextObject.X)) {
					recordUndoRedoChange(mObject, "X", _originalX, TextObject.X);
				}
				if (!GeometryTools.compareNumbers(_originalY, TextObject.Y)) {
					recordUndoRedoChange(mObject, "Y", _originalY, TextObject.Y);
				} 
				if (!GeometryTools.compareNumbers(_originalWidth, TextObject.Width)) {
					recordUndoRedoChange(mObject, "Width", _originalWidth, TextObject.Width);
				} 
				if (!GeometryTools.compareNumbers(_originalHeight, TextObject.Height)) {
					recordUndoRedoChange(mObject, "Height", _originalHeight, TextObject.Height);
				} 
				
				commitUndoRedoCommand();
			}
			else {
				// With no text object the command is completed without committing changes.
				completeUndoRedoCommand();
			}
			
			base.stopDragging(aEvent);
		}
		
		protected override void cancelDragging(CommonTouchSequence aEvent)
		{
			if (TextObject != null) {
				TextObject.X = _originalX;
				TextObject.Y = _originalY;
				TextObject.Width = _originalWidth;
				TextObject.Height = _originalHeight;
				// Restores all four saved values, undoing any partial move or resize from dragTo.
				TextObject.CommitChanges();
				
				Paper.InvalidateObject(TextObject);
			}
			
			base.cancelDragging(aEvent);
		}
		
		protected override void dragTo(double adScreenX, double adScreenY, double adLogicalX, double adLogicalY)
		{
			if (TextObject != null) {
				double yDir = Paper.Converter.ScreenVerticalDirection;
				double deltaX = adScreenX - getDragStartXScreen(); 
				double deltaY = adScreenY - getDragStartYScreen(); 
				// On screens whose y axis is flipped, the vertical delta is inverted, except when
				// moving a pinned annotation as a whole.
				if (yDir > 0) {
					if (!TextObject.IsPinned || _hitPart != TextHitPart.Whole) {
						deltaY = -deltaY;
					}
				}
				
				double newX = _originalScreenX;
				double newY = _originalScreenY; 
				double newWidth = TextObject.Width;
				double newHeight = TextObject.Height;
				bool adjustLocation = false;
				
				switch (_hitPart) {
				// Dragging the top-left corner moves the origin and shrinks the size by the same
				// amount, so the bottom-right corner stays put; pinned text on such screens moves
				// y the other way.
				case TextHitPart.TopLeft:
					newX = _originalScreenX + deltaX;
					newWidth = _originalWidth - deltaX;
					if (yDir < 0 || !TextObject.IsPinned) {
						newY = _originalScreenY + deltaY;
						newHeight = _originalHeight - deltaY;
					}
					else {
						newY = _originalScreenY - deltaY;
						newHeight = _originalHeight - deltaY;
					}
					adjustLocation = true;
					break;
				case TextHitPart.BottomLeft:
					adjustLocation = true;
					newX = _originalScreenX + deltaX;
					newY = _originalScreenY;
					adjustLocation = true;
					newWidth = _originalWidth - deltaX;
					newHeight = _originalHeight + deltaY;
					break;
				case TextHitPart.BottomRight:
					// Only the size changes, so the origin stays fixed.
					newWidth = _originalWidth + deltaX;
					newHeight = _originalHeight + deltaY;
					break;
				case TextHitPart.Whole:
					newX = _originalScreenX + deltaX;
					newY = _originalScreenY + deltaY;
					adjustLocation = true;
					break;
				}
				
				// A drag that would make width or height zero or negative is ignored, leaving the
				// last valid box. For example, dragging the top-left corner 120 right on a
				// 100-wide box gives -20, so nothing moves, though the object is still committed
				// and redrawn.
				if (newWidth > 0 && newHeight > 0) {
					TextObject.Width = newWidth;
					TextObject.Height = newHeight;
					if (adjustLocation) {
						if (TextObject.IsPinned) {
							// Pinned text goes back to logical coordinates before it is stored.
							newX = Converter.ScreenXToLogical(newX);
							newY = Converter.ScreenYToLogical(newY);
						}
						TextObject.X = newX;
						TextObject.Y = newY;
					}
				}
				
				TextObject.CommitChanges();
				Paper.InvalidateObject(TextObject);
			}
		}
		
		private TextAnnotationGraphObject TextObject
		{
			get {
				return mObject as TextAnnotationGraphObject;
			}
		}
		
		private void TogglePinned() {
			double oldX = TextObject.X;
			double oldY = TextObject.Y;
			double oldScreenY = oldY;
	
			int screenDir = Paper.Converter.ScreenVerticalDirection;
			// Unpinned y counts from the bottom on these screens, so it is flipped to a top-based
			// screen value before converting.
			if (screenDir > 0 && !TextObject.IsPinned) {
				oldScreenY = Paper.Converter.ScreenHeight - oldY;
			}

			TextObject.IsPinned = !TextObject.IsPinned;
			
			// Shifts the text 10 screen pixels on each toggle.
			double delta = 10;
			double yDir = -Paper.Converter.ScreenVerticalDirection;
			if (TextObject.IsPinned) {
				// Pinning converts the screen position to logical coordinates.
				TextObject.X = Paper.Converter.ScreenXToLogical(TextObject.X + delta);
				TextObject.Y = Paper.Converter.ScreenYToLogical(oldScreenY + delta * yDir);
			}
			else {
				// Unpinning converts back to rounded screen coordinates, flips y for bottom-based
				// screens and removes the 10-pixel shift.
				TextObject.X = Paper.Converter.LogicalXToScreenRound(TextObject.X) - delta;
				double newScreenY = Paper.Converter.LogicalYToScreenRound(oldScreenY);
				if (Paper.Converter.ScreenVerticalDirection > 0) {
					newScreenY = Paper.Converter.ScreenHeight - newScreenY;
				}
				TextObject.Y = newScreenY - delta;
			}
			
			// X, Y and IsPinned go into one command, so a single undo reverses the toggle; the old
			// pin state is the inverse of the new one.
			UndoRedoCommand command = new UndoRedoCommand();
			command.addAtom(new ChangeGraphPropertyAtom(Paper, TextObject, TextObject, "X", oldX, TextObject.X));
			command.addAtom(new ChangeGraphPropertyAtom(Paper, TextObject, TextObject, "Y", oldY, TextObject.Y));
			command.addAtom(new ChangeGraphPropertyAtom(Paper, TextObject, TextObject, "IsPinned", !TextObject.IsPinned, TextObject.IsPinned));
			Paper.UndoRedoManager.addCommand(command);

			Paper.InvalidateObject(TextObject);
		}
		
		private enum TextHitPart {
			Undefined,
			TopLeft,
			BottomLeft,
			BottomRight,
			Pin,
			Whole
		}
	}
}
