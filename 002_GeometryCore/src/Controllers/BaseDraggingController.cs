/*
 * Base touch controller that turns a touch sequence into a drag. A touch begin starts a drag when
 * the subclass's canStartDragging allows it; each single-finger move is passed to dragTo in screen
 * and logical coordinates and then to commitDragMove; end or cancel stops the drag. The start
 * position and tick count are kept so that subclasses can tell a tap from a real drag. Undo/redo
 * changes collect in mCommand between startUndoRedoCommand and commitUndoRedoCommand and go to the
 * paper's undo manager only if the command is not empty. Change listeners are told about stages
 * such as completion.
 */
using System;
using Common.Core;
using Common.Core.UndoRedo;
using Geometry.Core.Calc;
using Geometry.Core.Events;
using Geometry.Core.Model;
using Geometry.Core.Player;
using Geometry.Core.UI;

namespace Geometry.Core.Controllers
{
    public class BaseDraggingController : BaseGraphController, IGraphTouchController
    {
        public event EventHandler<GraphControllerEventArgs> Change;

        private const int TAP_TIMEOUT = 500; //Пол секунды отводим на касание
        private const int LONG_TAP_TIMEOUT = 1500;
        /// <summary>
        /// Movement threshold in screen units, set to 10 in the constructor; moving more than this
        /// on either axis ends the tap and counts as a drag.
        /// </summary>
        private readonly double mdDragOffset;
        protected UndoRedoCommand mCommand;

        private bool mbDragging;
        private bool mbLongTap;

        /// <summary>
        /// True from drag start until the finger first leaves the threshold; getDidStartDragging
        /// returns its inverse.
        /// </summary>
        private bool mbTap;
        private double mdDragStartX;
        private double mdDragStartY;

        /// <summary>
        /// Environment.TickCount in milliseconds at drag start, compared against TAP_TIMEOUT by
        /// isTapCompleted.
        /// </summary>
        private int mnTouchStart;


        public BaseDraggingController()
        {
            mdDragOffset = 10.0;
        }

        public virtual void Reset() {}

        public override bool OnTouchBegin(CommonTouchSequence aEvent)
        {
            // A second finger on a controller that is not multi-touch aborts any drag in progress
            // and declines the sequence.
            if (aEvent.ActiveTouchCount > 1 && !IsMultyTouch)
            {
                cancelLongTap();
                stopDragging(aEvent);
                return false;
            }
            // A touch begin during a drag ends the current drag instead of starting a new one; the
            // return value tells the caller whether this controller keeps the sequence.
            if (!getIsDragging() && canStartDragging(aEvent))
                startDragging(aEvent);
            else if (getIsDragging())
                stopDragging(aEvent);
            return getIsDragging();
        }

        public override bool OnTouchMove(CommonTouchSequence aEvent)
        {
            // Once the finger leaves the threshold, the gesture can no longer be a tap, and mbTap
            // stays false until the next startDragging.
            if (isDraggingStarted(aEvent))
            {
                cancelLongTapTimer();
                mbTap = false;
            }
            // Moves with more than one touch do not move the dragged object.
            if (getIsDragging() && aEvent.Touches.Length == 1)
            {
                dragTo(aEvent.Touches[0].X, aEvent.Touches[0].Y, Converter.ScreenXToLogical(aEvent.Touches[0].X),
                       Converter.ScreenYToLogical(aEvent.Touches[0].Y));
                commitDragMove();
            }
            return getIsDragging();
        }

        public override bool OnTouchEnd(CommonTouchSequence aEvent)
        {
            if (getIsDragging())
            {
                stopDragging(aEvent);
                return true;
            }
            return false;
        }

        public override void OnTouchCancel(CommonTouchSequence aEvent)
        {
            if (getIsDragging())
                cancelDragging(aEvent);
        }

        protected bool isDraggingStarted(CommonTouchSequence aEvent)
        {
            // Each axis is checked separately against the offset, e.g. start (100,100) and finger
            // (105,112): Y differs by 12, which is more than 10, so the drag has started.
            return Math.Abs(aEvent.Touches[0].X - getDragStartXScreen()) > mdDragOffset ||
                   Math.Abs(aEvent.Touches[0].Y - getDragStartYScreen()) > mdDragOffset;
        }

        #region drag logic

        public virtual bool getIsLoupeVisible()
        {
            // True when the UseLoupe flag is set in Options.
            return !((Options & GraphControllerOption.UseLoupe) == 0);
        }

        protected bool getIsDragging()
        {
            return mbDragging;
        }

        protected double getDragStartXScreen()
        {
            return mdDragStartX;
        }

        protected double getDragStartYScreen()
        {
            return mdDragStartY;
        }

        /// <summary>
        /// The logical start is computed from the stored screen position on each call.
        /// </summary>
        protected double getDragStartXLogical()
        {
            return Converter.ScreenXToLogical(mdDragStartX);
        }

        protected double getDragStartYLogical()
        {
            return Converter.ScreenYToLogical(mdDragStartY);
        }

        protected virtual bool canStartDragging(CommonTouchSequence aEvent)
        {
            return false;
        }

        /// <summary>
        /// Overrides should call this base method, since isTapCompleted and isDraggingStarted read
        /// the start position, time and tap flag it sets.
        /// </summary>
        protected virtual void startDragging(CommonTouchSequence aEvent)
        {
            mbDragging = true;
            mdDragStartX = aEvent.Touches[0].X;
            mdDragStartY = aEvent.Touches[0].Y;
            mnTouchStart = Environment.TickCount;

            mbLongTap = false;
            cancelLongTapTimer();
            mbTap = true;
        }

        protected virtual bool getIsLongTapEnabled()
        {
            return false;
        }

        protected void cancelLongTap()
        {
            cancelLongTapTimer();
        }

        private void cancelLongTapTimer()
        {
        }

        /// <summary>
        /// Calls handleLongTap on the UI thread only when getIsLongTapEnabled returns true.
        /// </summary>
        private void onLongTapTimer(object sender, EventArgs aEvent)
        {
            mbLongTap = false;
            cancelLongTapTimer();
            if (getIsLongTapEnabled())
                Paper.View.InvokeOnUIThread(handleLongTap);
        }

        protected virtual void handleLongTap()
        {
        }

        protected virtual void stopDragging(CommonTouchSequence aEvent)
        {
            mbDragging = false;
            cancelLongTapTimer();
        }

        /// <summary>
        /// Дейсвтительно перемещали объект
        /// </summary>
        protected bool getDidStartDragging()
        {
            // Turns true once a move beyond the offset has cleared mbTap.
            return !mbTap;
        }

        protected bool isTapCompleted(CommonTouchSequence aEvent)
        {
            // Counts as a tap only if the drag ends within TAP_TIMEOUT ms of the start and within
            // the offset on both axes, e.g. a release 300 ms after start and 4 units away is a
            // tap, while one at 600 ms is not.
            return Environment.TickCount - mnTouchStart <= TAP_TIMEOUT
                   && (!mbLongTap || !mbTap)
                   && Math.Abs(aEvent.Touches[0].X - getDragStartXScreen()) <= mdDragOffset
                   && Math.Abs(aEvent.Touches[0].Y - getDragStartYScreen()) <= mdDragOffset;
        }

        protected virtual void dragTo(double adScreenX, double adScreenY, double adLogicalX, double adLogicalY)
        {
        }

        protected virtual void commitDragMove()
        {
        }

        /// <summary>
        /// Unlike stopDragging, this drops any pending undo command, so nothing from the cancelled
        /// drag is committed.
        /// </summary>
        protected virtual void cancelDragging(CommonTouchSequence aEvent)
        {
            cancelLongTapTimer();
            mbDragging = false;
            mCommand = null;
        }

        protected virtual void startUndoRedoCommand()
        {
            mCommand = new UndoRedoCommand();
        }

        protected virtual void commitUndoRedoCommand()
        {
            // completeUndoRedoCommand runs first so that subclasses can add final changes; an
            // empty command is not registered and remains in mCommand.
            completeUndoRedoCommand();
            if (mCommand != null && !mCommand.getIsEmpty())
            {
                Paper.UndoRedoManager.addCommand(mCommand);
                mCommand = null;
            }
        }

        protected virtual void completeUndoRedoCommand()
        {
        }

        #endregion

        #region Stage processing interface implementation

        public void OnComplete()
        {
            // Reports completion with no particular tool attached.
            OnChange(GraphControllerEventArgs.Stage.COMPLETE, ConstructionToolId.Unknown);
        }

        #endregion


        protected void OnChange(GraphControllerEventArgs.Stage stage, ConstructionToolId toolId)
        {
            // The null check makes raising the event a no-op when nothing is subscribed.
            if (Change != null)
                Change(this, new GraphControllerEventArgs(stage, toolId));
        }
    }
}
