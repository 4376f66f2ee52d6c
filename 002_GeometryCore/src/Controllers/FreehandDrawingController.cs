/*
 * Records a freehand stroke from a touch drag and redraws it at a throttled rate. startDragging
 * creates the stroke, adds its first vertex, and puts it on the paper inside an undo command that
 * is committed at once. dragTo appends a logical-coordinate vertex whenever the touch is clear of
 * all earlier points, and only flags the shape as changed. A repeating timer, created in Activate
 * and released in Deactivate, turns that flag into one redraw per tick, and stopDragging forces a
 * final redraw.
 */
using Common.Core;
using Common.Core.UndoRedo;
using Geometry.Core.Calc;
using Geometry.Core.Model;
using Geometry.Core.UI;
using Geometry.Core.UI.Objects;
using Geometry.Core.Undo;
using System;
using System.Collections.Generic;

namespace Geometry.Core.Controllers
{
    public class FreehandDrawingController : BaseDraggingController
    {
        /// <summary>
        /// Interval passed to CreateTimer between flag checks.
        /// </summary>
        private const double DELAY_INVALIDATE = 70;
        /// <summary>
        /// Minimum spacing, in screen units, between recorded points.
        /// </summary>
        private readonly double mdPointDistance;
        private INativeTimer mInvalidateTimer;
        private FreehandGraphObject mObject;
        /// <summary>
        /// Screen positions already recorded for this stroke, used only for the spacing test.
        /// </summary>
        private List<Point> maPoints;
        /// <summary>
        /// Set by dragTo and cleared when a redraw is queued, so many new vertices share one
        /// invalidate.
        /// </summary>
        private bool mbShapeInvalid;

        public FreehandDrawingController()
        {
            mdPointDistance = 1;
        }

        public override GraphControllerPriority Priority
        {
            get { return GraphControllerPriority.High; }
        }

        public override void Activate()
        {
            base.Activate();

            mInvalidateTimer = Paper.View.CreateTimer(DELAY_INVALIDATE);
            mInvalidateTimer.AutoReset = true;
            mInvalidateTimer.Tick += onInvalidateTimer;
        }

        public override void Deactivate()
        {
            if (mInvalidateTimer != null)
            {
                // Unsubscribing before dropping the timer keeps further ticks from reaching this
                // controller.
                mInvalidateTimer.Tick -= onInvalidateTimer;
                mInvalidateTimer.Stop();
                mInvalidateTimer = null;
            }

            base.Deactivate();
        }

        protected override bool canStartDragging(CommonTouchSequence aEvent)
        {
            return true;
        }

        protected override void startDragging(CommonTouchSequence aEvent)
        {
            base.startDragging(aEvent);

            mObject = new FreehandGraphObject();
            mObject.Color = DefaultShapeColor;
            mObject.Width = DefaultStrokeWidth;
            mObject.Style = DefaultStrokeStyle;
            mObject.IsUnderConstruction = true;
            var adLogicalX = Converter.ScreenXToLogical(aEvent.Touches[0].X);
            var adLogicalY = Converter.ScreenYToLogical(aEvent.Touches[0].Y);

            maPoints = new List<Point>();

            // create initial point
            dragTo(aEvent.Touches[0].X, aEvent.Touches[0].Y, adLogicalX, adLogicalY);

            mInvalidateTimer.Start();

            // The command only holds the addition of the object; vertices added later are not
            // added to it.
            startUndoRedoCommand();
            mCommand.addAtom(new AddGraphObjectAtom(Paper, mObject));
            Paper.AddObject(mObject);
            commitUndoRedoCommand();
        }

        protected override void stopDragging(CommonTouchSequence aEvent)
        {
            if (mObject != null)
            {
                mObject.IsUnderConstruction = false;
            }

            // Flushes any pending change before the timer stops, so the last points are drawn.
            invalidateShapeChanges();
            mInvalidateTimer.Stop();
            base.stopDragging(aEvent);

            mObject = null;
            maPoints = null;
        }

        protected override void cancelDragging(CommonTouchSequence aEvent)
        {
            if (mObject != null)
            {
                mObject.IsUnderConstruction = false;
            }

            mInvalidateTimer.Stop();
            base.cancelDragging(aEvent);
        }

        protected override void dragTo(double adScreenX, double adScreenY, double adLogicalX, double adLogicalY)
        {
            base.dragTo(adScreenX, adScreenY, adLogicalX, adLogicalY);

            if ((mObject != null) && (maPoints != null))
            {
                // add new point - but ignore points that are too close together
                var bFound = false;
                if (maPoints != null)
                {
                    foreach (var point in maPoints)
                    {
                        // Checks every earlier point, not just the last, so retracing the stroke
                        // adds nothing; a touch 0.8 from any stored point is dropped.
                        if (GeometryTools.distance(point.X, point.Y, adScreenX, adScreenY) <= mdPointDistance)
                        {
                            bFound = true;
                            break;
                        }
                    }
                }
                if (!bFound)
                {
                    maPoints.Add(new Point(adScreenX, adScreenY));
                    var v = new VertexGraphObject();
                    v.Name = string.Empty;
                    v.ShowCoordinates = false;
                    v.X = adLogicalX;
                    v.Y = adLogicalY;
                    mObject.AddVertex(v);
                    
                    mbShapeInvalid = true;
                }
            }
        }

        private void onInvalidateTimer(object sender, EventArgs aEvent)
        {

            invalidateShapeChanges();
        }

        private void invalidateShapeChanges()
        {
            if (mbShapeInvalid && (mObject != null))
            {
                // The flag is cleared right after posting, so later ticks queue nothing until
                // dragTo sets it again.
                Paper.View.InvokeOnUIThread(Invalidate);
                mbShapeInvalid = false;
            }
        }

        private void Invalidate()
        {
            if (mObject !=  null)
            {
                Paper.InvalidateObject(mObject);
            }
        }
    }
}
