/*
 * Runs an on-screen compass: it places a compass object on the paper, lets the user drag its legs,
 * center point and needles, and turns needle sweeps into arc objects. startDragging finds which
 * part was touched and saves the leg positions and radius. dragTo then either moves legs by the
 * total drag offset from those saved positions, with snapping, or rotates one needle around the
 * other leg at the saved radius while growing an arc. On its first update the arc gets its own
 * undo command, and its center is connected to whatever the pivot leg last snapped to.
 * stopDragging toggles part states on taps, records per-leg snap results after leg drags, and may
 * reconnect the arc.
 */
using Geometry.Core.Controllers.Connections;
using Geometry.Core.Undo;
using Common.Core;
using Common.Core.UndoRedo;
using Geometry.Core.Calc;
using Geometry.Core.Events;
using Geometry.Core.Model;
using Geometry.Core.Model.Intersections;
using Geometry.Core.UI;
using Geometry.Core.UI.Objects;
using System;
using System.Collections.Generic;

namespace Geometry.Core.Controllers
{
    public class CompassToolController : BaseDraggingController
    {
        /// <summary>
        /// Part codes stored in miMovingPart and miArcOriginatorPart. The legs are the two halves
        /// of the segment between the needle points, the center is its midpoint, and the needles
        /// are its end points.
        /// </summary>
        private const int PartNone = -1;
        private const int PartLeftLeg = 0;
        private const int PartRightLeg = 1;
        private const int PartCenter = 2;
        private const int PartLeftNeedle = 3;
        private const int PartRightNeedle = 4;

        // Connection handlers for arc connections.
        private readonly ArcConnectionHandler mArcConnectionHandler = new ArcConnectionHandler();
        /// <summary>
        /// Used by connectArcCenter to tie the arc center to the pivot leg's snapped intersection
        /// or object.
        /// </summary>
        private readonly IntersectionConnectionHandler mIntersectionConnectionHandler = new IntersectionConnectionHandler();
        private readonly VertexConnectionHandler mVertexConnectionHandler = new VertexConnectionHandler();

        /// <summary>
        /// Arc grown by the current needle sweep; null means the next drawing needle movement
        /// creates a new arc.
        /// </summary>
        private ArcGraphObject mArc = null;
        private CompassObject mCompass;
        /// <summary>
        /// Snap results recorded for each leg when a leg drag ends; null and -1 mean the leg is not
        /// attached to anything.
        /// </summary>
        private ObjectsIntersection mLeftSnappedIntersection;
        private GraphObject mLeftSnappedObject;
        private int mLeftSnappedIntersectionIdx = -1;
        private GraphLoupeObject mLoupe;
        private ObjectsIntersection mRightSnappedIntersection;
        private GraphObject mRightSnappedObject;
        private int mRightSnappedIntersectionIdx = -1;
        // The command to which the arc is added.
        private UndoRedoCommand mUndoRedoCommand = null;

        /// <summary>
        /// Set once a sweep covers at least 350 degrees; after that the arc stays a full circle and
        /// updateArc stops changing it.
        /// </summary>
        private bool mbFullCircle;
        /// <summary>
        /// Angles in radians; mdLastAngle is kept to detect a sweep crossing the ±π boundary, and
        /// min/max give the arc's angle range.
        /// </summary>
        private double mdLastAngle;
        /// <summary>
        /// Leg positions in logical coordinates saved at drag start; dragTo adds the whole offset
        /// since drag start to these rather than moving step by step.
        /// </summary>
        private double mdLeftLegX;
        private double mdLeftLegY;
        private double mdMaxAngle;
        private double mdMinAngle;
        /// <summary>
        /// Radius used to place a rotating needle and for new arcs; refreshed at drag start and
        /// whenever an unlocked leg drag changes the leg distance.
        /// </summary>
        private double mdRadius;
        private double mdRightLegX;
        private double mdRightLegY;
        /// <summary>
        /// Needle that created mArc; when a different needle moves, the arc is dropped so a new one
        /// is started.
        /// </summary>
        private int miArcOriginatorPart = -1;

        private int miMovingPart = -1;

        #region Controller overrides

        public override GraphControllerPriority Priority
        {
            get { return GraphControllerPriority.High; }
        }

        public override void Activate()
        {
            base.Activate();

            mCompass = new CompassObject(Paper.Styles, Paper);

            // The "compass" radius style is in screen units; 0, which is also the fallback value,
            // means a quarter of the screen width, e.g. 200 for an 800-wide screen.
            double dCompassWidth = Paper.Styles.GetNumberStyle("compass", "radius", 0);
            if (dCompassWidth == 0)
                dCompassWidth = Paper.Converter.ScreenWidth/4;

            // Converted to logical units, rounded and clamped to at least 1 so the two legs never
            // start on the same point.
            var dLength = Math.Round(Paper.Converter.ScreenDistanceToLogical(dCompassWidth));
            if (dLength < 1)
                dLength = 1;

            // The left leg sits half the length left of the screen center and the right leg the
            // full length to its right, so the compass starts horizontal and centered.
            mCompass.setLeftLegX(Math.Floor(Paper.Converter.ScreenXToLogical(Paper.Converter.ScreenWidth/2) - dLength/2));
            mCompass.setLeftLegY(Math.Floor(Paper.Converter.ScreenYToLogical(Paper.Converter.ScreenHeight/2)));

            mCompass.setRightLegX(mCompass.getLeftLegX() + dLength);
            mCompass.setRightLegY(mCompass.getLeftLegY());

            mdRadius = getCompassRadius();

            Paper.AddItem(mCompass);

            // Paired with the unsubscribe in Deactivate.
            Paper.Presets.Change += onPresetChange;
        }

        private double getCompassRadius()
        {
            return GeometryTools.distance(mCompass.getLeftLegX(), mCompass.getLeftLegY(), mCompass.getRightLegX(),
                                          mCompass.getRightLegY());
        }

        public override void Deactivate()
        {
            Paper.Presets.Change -= onPresetChange;

            if (mCompass != null)
            {
                Paper.RemoveItem(mCompass);
                mCompass = null;
            }

            base.Deactivate();
        }

        protected override bool canStartDragging(CommonTouchSequence aEvent)
        {
            // Screen positions can be null before the compass has been placed on screen; then no
            // drag starts. Otherwise a touch anywhere on the segment between the needles starts
            // one.
            if (mCompass.getScreenLeft() == null || mCompass.getScreenRight() == null)
                return false;

            return hitTestLineScreen(mCompass.getScreenLeft().X, mCompass.getScreenLeft().Y,
                                     mCompass.getScreenRight().X, mCompass.getScreenRight().Y, aEvent.Touches[0].X,
                                     aEvent.Touches[0].Y, false, false);
        }

        protected override void startDragging(CommonTouchSequence aEvent)
        {
            base.startDragging(aEvent);
            miMovingPart = PartNone;

            double dX = aEvent.Touches[0].X;
            double dY = aEvent.Touches[0].Y;

            double dCenterX = (mCompass.getScreenLeft().X + mCompass.getScreenRight().X)/2;
            double dCenterY = (mCompass.getScreenLeft().Y + mCompass.getScreenRight().Y)/2;

            // Order matters: the center wins over the needles, the needles over the legs, and any
            // remaining hit on the segment counts as the right leg, since canStartDragging already
            // required a hit on the segment.
            if (hitTestPointScreen(dCenterX, dCenterY, dX, dY))
                miMovingPart = PartCenter;
            else if (hitTestPointScreen(mCompass.getScreenLeft().X, mCompass.getScreenLeft().Y, dX, dY))
                miMovingPart = PartLeftNeedle;
            else if (hitTestPointScreen(mCompass.getScreenRight().X, mCompass.getScreenRight().Y, dX, dY))
                miMovingPart = PartRightNeedle;
            else if (hitTestLineScreen(mCompass.getScreenLeft().X, mCompass.getScreenLeft().Y, dCenterX, dCenterY, dX, dY, false, false))
                miMovingPart = PartLeftLeg;
            else
                miMovingPart = PartRightLeg;

            dispatchCompassChange(true);

            // Snapshot that dragTo offsets from for the whole drag.
            mdLeftLegX = mCompass.getLeftLegX();
            mdLeftLegY = mCompass.getLeftLegY();
            mdRightLegX = mCompass.getRightLegX();
            mdRightLegY = mCompass.getRightLegY();
            mdRadius = getCompassRadius();
        }

        protected override void stopDragging(CommonTouchSequence aEvent)
        {
            base.stopDragging(aEvent);

            if (isTapCompleted(aEvent))
            {
                // Tapping on the needle flips the state.
                if (miMovingPart == PartLeftNeedle)
                    mCompass.setLeftLegState(mCompass.getLeftLegState() == CompassState.LegMove
                                                 ? CompassState.LegDraw
                                                 : CompassState.LegMove);
                else if (miMovingPart == PartRightNeedle)
                    mCompass.setRightLegState(mCompass.getRightLegState() == CompassState.LegMove
                                                  ? CompassState.LegDraw
                                                  : CompassState.LegMove);
                else if (miMovingPart == PartCenter)
                    mCompass.setCenterState(mCompass.getCenterState() == CompassState.RadiusLocked
                                                ? CompassState.RadiusUnlocked
                                                : CompassState.RadiusLocked);
                // Any tap, including a tap on a leg, ends the current arc so the next needle sweep
                // starts a new one.
                resetArc();
            }
            else
            {
                var bNeedsArcUpdate = false;

                // Update the snapped object information, because the user might've moved the legs somewhere
                if (getIsLeftLegDragging())
                {
                    // Leg drags, which include center drags and unlocked needle drags, store the
                    // base controller's snap result for the moved leg; a center drag counts as a
                    // left leg drag, so only the left leg's snap is recorded.
                    mLeftSnappedObject = getSnappedObject();
                    mLeftSnappedIntersection = mSnappedIntersection;
                    mLeftSnappedIntersectionIdx = miIntersectionIndex;
                }
                else if (getIsRightLegDragging())
                {
                    mRightSnappedObject = getSnappedObject();
                    mRightSnappedIntersection = mSnappedIntersection;
                    mRightSnappedIntersectionIdx = miIntersectionIndex;
                }
                else if (miMovingPart == PartLeftNeedle)
                {
                    // Reached only with the radius locked, because an unlocked needle counts as a
                    // leg drag. A rotated needle is no longer attached to anything, so its snap
                    // data is cleared.
                    mLeftSnappedObject = null;
                    mLeftSnappedIntersection = null;
                    mLeftSnappedIntersectionIdx = -1;
                    bNeedsArcUpdate = (mCompass.getLeftLegState() == CompassState.LegDraw);
                }
                else if (miMovingPart == PartRightNeedle)
                {
                    mRightSnappedObject = null;
                    mRightSnappedIntersection = null;
                    mRightSnappedIntersectionIdx = -1;
                    bNeedsArcUpdate = (mCompass.getRightLegState() == CompassState.LegDraw);
                }

                // A drawing needle's arc is connected to the first object it intersects.
                if (bNeedsArcUpdate && mArc != null)
                    updateArcSnapping(mUndoRedoCommand);
            }

            // The end event carries the arc, if any, that this drag drew.
            dispatchCompassChange(false);
            hideLoupe();
        }

        protected override void cancelDragging(CommonTouchSequence aEvent)
        {
            // Hides the loupe only; no end event is dispatched on cancel.
            hideLoupe();
            base.cancelDragging(aEvent);
        }

        private void updateArcSnapping(UndoRedoCommand aCommand)
        {
            // Connects the arc, within its undo command, to one part of the first listed
            // intersection that involves the arc and has at least one point.
            var reg = Paper.Intersections;
            GraphObject snappedObject = null;
            List<ObjectsIntersection> intersections = reg.Intersections;
            if (intersections != null)
            {
                foreach (ObjectsIntersection intersection in intersections)
                {
                    snappedObject = null;
                    if (intersection.Object1 == mArc)
                        snappedObject = intersection.Object2;
                    else if (intersection.Object2 == mArc)
                        snappedObject = intersection.Object1;
                    if (snappedObject != null && intersection.Points != null && intersection.Points.Count > 0)
                    {
                        // The part that is not the arc is the connection target.
                        GraphObject intersectionPart = intersection.Parts1[0];
                        if (intersectionPart == mArc)
                            intersectionPart = intersection.Parts2[0];
                        mArcConnectionHandler.UpdateConnection(mArc, intersectionPart, mUndoRedoCommand);
                        break;
                    }
                }
            }
        }

        private bool getIsLeftLegDragging()
        {
            var bRadiusLocked = mCompass.getCenterState() == CompassState.RadiusLocked;
            // Left leg moves: the left leg, the left needle while unlocked, and the center, which
            // carries the whole compass. So needles rotate only when the radius is locked.
            return miMovingPart == PartLeftLeg || (miMovingPart == PartLeftNeedle && !bRadiusLocked) ||
                   (miMovingPart == PartCenter);
        }

        private bool getIsRightLegDragging()
        {
            var bRadiusLocked = mCompass.getCenterState() == CompassState.RadiusLocked;
            return miMovingPart == PartRightLeg || (miMovingPart == PartRightNeedle
                                                    && !bRadiusLocked);
        }

        protected override void dragTo(double adScreenX, double adScreenY, double adLogicalX, double adLogicalY)
        {
            base.dragTo(adScreenX, adScreenY, adLogicalX, adLogicalY);

            // Nothing moves until the base controller reports that a drag has really started.
            if (!getDidStartDragging())
                return;

            if (getIsLoupeVisible() && mLoupe == null)
            {
                // The loupe is created once per drag, for legs and needles but not the center.
                if (miMovingPart == PartLeftNeedle || miMovingPart == PartRightNeedle ||
                    miMovingPart == PartLeftLeg || miMovingPart == PartRightLeg)
                {
                    mLoupe = Paper.CreateLoupe();
                }
            }

            // If the arc has been removed from the paper, it is forgotten so it is not grown
            // further.
            if (mArc != null && !Paper.HasObject(mArc))
                resetArc();

            var point = new Point(0, 0);

            var bRadiusLocked = (mCompass.getCenterState() == CompassState.RadiusLocked);
            // Candidate positions are the saved start plus the total logical offset; e.g. left leg
            // at (10,5) with the drag moved by (3,-2) gives (13,3).
            var dLeftLegX = mdLeftLegX + (adLogicalX - getDragStartXLogical());
            var dLeftLegY = mdLeftLegY + (adLogicalY - getDragStartYLogical());
            var dRightLegX = mdRightLegX + (adLogicalX - getDragStartXLogical());
            var dRightLegY = mdRightLegY + (adLogicalY - getDragStartYLogical());

            if (getIsLeftLegDragging())
            {
                point.X = mCompass.getLeftLegX();
                point.Y = mCompass.getLeftLegY();
                // snapPoint may adjust the candidate; the point it leaves is what the leg takes.
                snapPoint(point, dLeftLegX, dLeftLegY);
                mCompass.setLeftLegX(point.X);
                mCompass.setLeftLegY(point.Y);
                // When locked, or when dragging the center, the right leg moves by the same
                // displacement as the snapped left leg, keeping radius and direction; e.g. (20,5)
                // becomes (23,3) in the example above. Otherwise only the left leg moves and the
                // radius is recomputed.
                if (bRadiusLocked || miMovingPart == PartCenter)
                {
                    mCompass.setRightLegX(mdRightLegX + (point.X - mdLeftLegX));
                    mCompass.setRightLegY(mdRightLegY + (point.Y - mdLeftLegY));
                }
                else
                    mdRadius = getCompassRadius();

                // Any leg move ends the current arc.
                resetArc();
            }
                // Right leg phase.
            else if (getIsRightLegDragging())
            {
                point.X = mCompass.getRightLegX();
                point.Y = mCompass.getRightLegY();
                snapPoint(point, dRightLegX, dRightLegY);
                mCompass.setRightLegX(point.X);
                mCompass.setRightLegY(point.Y);
                if (mCompass.getCenterState() == CompassState.RadiusLocked)
                {
                    // Same locking rule for the right leg; a center drag never reaches this
                    // branch.
                    mCompass.setLeftLegX(mdLeftLegX + (point.X - mdRightLegX));
                    mCompass.setLeftLegY(mdLeftLegY + (point.Y - mdRightLegY));
                }
                else
                    mdRadius = getCompassRadius();

                resetArc();
            }
                // Left or right needle phase.
            else
            {
                // Switching to the other needle starts a new arc.
                if (miMovingPart != miArcOriginatorPart)
                    resetArc();

                double dRadius = mdRadius;
                double dAngle = 0;
                if (miMovingPart == PartLeftNeedle)
                {
                    // The needle keeps distance mdRadius from the pivot leg and only follows the
                    // finger's direction; with pivot (0,0) and radius 5, candidates (3,4) and
                    // (6,8) both place the needle at (3,4).
                    dAngle = GeometryTools.calcSegmentAngle(mCompass.getRightLegX(), mCompass.getRightLegY(),
                                                            dLeftLegX, dLeftLegY);
                    mCompass.setLeftLegX(mCompass.getRightLegX() + dRadius*Math.Cos(dAngle));
                    mCompass.setLeftLegY(mCompass.getRightLegY() + dRadius*Math.Sin(dAngle));
                    if (mCompass.getLeftLegState() == CompassState.LegDraw)
                    {
                        // The saved start position of the needle gives the angle where the sweep
                        // began.
                        updateArc(mCompass.getRightLegX(), mCompass.getRightLegY(), mCompass.getLeftLegX(),
                                  mCompass.getLeftLegY(), mdLeftLegX, mdLeftLegY);
                    }
                    else
                        resetArc();
                }
                else if (miMovingPart == PartRightNeedle)
                {
                    dAngle = GeometryTools.calcSegmentAngle(mCompass.getLeftLegX(), mCompass.getLeftLegY(), dRightLegX,
                                                            dRightLegY);
                    mCompass.setRightLegX(mCompass.getLeftLegX() + dRadius*Math.Cos(dAngle));
                    mCompass.setRightLegY(mCompass.getLeftLegY() + dRadius*Math.Sin(dAngle));
                    if (mCompass.getRightLegState() == CompassState.LegDraw)
                    {
                        updateArc(mCompass.getLeftLegX(), mCompass.getLeftLegY(), mCompass.getRightLegX(),
                                  mCompass.getRightLegY(), mdRightLegX, mdRightLegY);
                    }
                    else
                        resetArc();
                }
            }

            if (mLoupe != null)
            {
                // The loupe follows the leg being moved, and Capture is called after each move.
                if (miMovingPart == PartLeftNeedle || miMovingPart == PartLeftLeg)
                {
                    mLoupe.setLocationX(mCompass.getLeftLegX());
                    mLoupe.setLocationY(mCompass.getLeftLegY());
                }
                else if (miMovingPart == PartRightNeedle || miMovingPart == PartRightLeg)
                {
                    mLoupe.setLocationX(mCompass.getRightLegX());
                    mLoupe.setLocationY(mCompass.getRightLegY());
                }
                mLoupe.Capture();
            }
        }

        private void resetArc()
        {
            // Only drops the reference; an arc already added stays on the paper.
            mArc = null;
            miArcOriginatorPart = PartNone;
            mbFullCircle = false;
        }

        private void updateArc(double centerX, double centerY, double pencilX, double pencilY, double startX,
                               double startY)
        {
            double dAngle = 0;
            if (mArc == null)
            {
                // The first update of a sweep adds the arc and records that addition as its own
                // undo command; the command is kept so later connections join it.
                mArc = createArc(centerX, centerY);
                Paper.AddObject(mArc);
                // create the new command and save it in a class variable so that
                // we can later assign a different primary part.
                var command = new UndoRedoCommand();
                command.addAtom(new AddGraphObjectAtom(Paper, mArc));

                Paper.UndoRedoManager.addCommand(command);
                mUndoRedoCommand = command;
                connectArcCenter(command);

                // The range begins at the angle of the needle's position at drag start.
                dAngle = GeometryTools.calcSegmentAngle(centerX, centerY, startX, startY);
                mdLastAngle = dAngle;
                mdMinAngle = dAngle;
                mdMaxAngle = dAngle;
                miArcOriginatorPart = miMovingPart;

                // Move the compass to the top of the stacking and keep it there
                Paper.MoveEntryToTop(mCompass);
            }
            else
                dAngle = GeometryTools.calcSegmentAngle(centerX, centerY, pencilX, pencilY);

            if (!mbFullCircle)
            {
                // A sign flip with a jump over π/2 is taken as crossing the ±π boundary and
                // unwrapped by 2π. E.g. last 3.0 and new -3.0 becomes about 3.28, so the range
                // grows past π instead of spanning almost the whole circle.
                if (dAngle < 0 && mdLastAngle > 0 && Math.Abs(mdLastAngle - dAngle) > Math.PI/2)
                    dAngle += 2 * Math.PI;

                if (dAngle > 0 && mdLastAngle < 0 && Math.Abs(dAngle - mdLastAngle) > Math.PI/2)
                    dAngle -= 2 * Math.PI;

                mdLastAngle = dAngle;

                mdMinAngle = Math.Min(mdMinAngle, dAngle);
                mdMaxAngle = Math.Max(mdMaxAngle, dAngle);

                mArc.StartAngle = mdMinAngle;
                mArc.EndAngle = mdMaxAngle;

                // A span of 350 degrees or more snaps to a full circle from -π to π and freezes
                // further growth.
                if (Math.Abs(mdMaxAngle - mdMinAngle) >= GeometryTools.toRadians(350))
                {
                    mbFullCircle = true;

                    mArc.StartAngle = -Math.PI;
                    mArc.EndAngle = Math.PI;
                }

                // Changes are committed before the redraw request.
                mArc.CommitChanges();

                Paper.InvalidateObject(mArc);
            }
        }

        private ArcGraphObject createArc(double centerX, double centerY)
        {
            // Built at the current mdRadius around the pivot leg, with angle and center markers
            // hidden and marked as a serving object.
            var arc = new ArcGraphObject();
            arc.Center.X = centerX;
            arc.Center.Y = centerY;
            arc.Radius = mdRadius;
            arc.ShowAngle = false;
            arc.ShowCenter = false;
            arc.IsServingObject = true;
            applyDefaults(arc);
            return arc;
        }

        /// <summary>
        ///   Connect the center of the arc to the free, snapped left or right
        ///   leg needle position depending on which leg is currently active.
        /// </summary>
        /// <param name="aCommand"> The Undo redo command with which we later will store the connection. </param>
        private void connectArcCenter(UndoRedoCommand aCommand)
        {
            // The center is the leg whose needle is not moving. So when the right needle draws,
            // the left leg's snap data gives the pivot point, and the other way round.
            var bRightNeedleMoving = miMovingPart == PartRightNeedle;
            GraphObject snappedObject = bRightNeedleMoving ? mLeftSnappedObject : mRightSnappedObject;
            ObjectsIntersection snappedIntersection = bRightNeedleMoving ? mLeftSnappedIntersection : mRightSnappedIntersection;
            int idx = bRightNeedleMoving ? mLeftSnappedIntersectionIdx : mRightSnappedIntersectionIdx;

            // An intersection snap takes precedence over a plain object snap; with neither, the
            // arc center stays free.
            if (snappedIntersection != null && idx >= 0)
                mIntersectionConnectionHandler.connectToIntersection(mArc.Center, snappedIntersection, idx, aCommand);
            
            else if (snappedObject != null)
                mVertexConnectionHandler.UpdateConnection(mArc.Center, snappedObject, aCommand);
        }

        private void hideLoupe()
        {
            if (mLoupe != null)
            {
                Paper.RemoveLoupe(mLoupe);
                mLoupe = null;
            }
        }

        private void dispatchCompassChange(bool abStart)
        {
            Paper.OnCompassChange(abStart
                                      ? CompassEventArgs.Part.Start
                                      : CompassEventArgs.Part.End, mCompass, mArc);
        }

        private void applyDefaults(ArcGraphObject arc)
        {
            // Preset fallbacks are width 1 and color 0, and the line style is parsed from the
            // preset string.
            arc.Width = Paper.Presets.getOptionFloat(GraphPaperPresetKey.CompassWidth, 1);
            arc.Color = Paper.Presets.getOptionUint(GraphPaperPresetKey.CompassColor, 0u);
            arc.Style = EnumFormatters.FLineStyle.FromString(Paper.Presets.getOption(GraphPaperPresetKey.Style,
                                                                                     string.Empty));
        }

        private void onPresetChange(object sender, EventArgs aEvent)
        {
            // Only the arc still being drawn is restyled; finished arcs keep their style.
            if (mArc != null)
            {
                applyDefaults(mArc);
                Paper.InvalidateObject(mArc);
            }
        }

        #endregion
    }
}
