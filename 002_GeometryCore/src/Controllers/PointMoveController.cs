/*
 * Drags a single point of the drawing, snapping it to axes, angles and other objects along the
 * way, and turns the final snap into persistent connections. startDraggingObject hides and
 * reselects the point, remembers its original coordinates, opens an undo command and begins change
 * tracking in three connection handlers. Each move runs dragTo, dragPointTo and snapPoint, whose
 * first round may hold a line endpoint to a perpendicular, parallel or tangent direction and then
 * run a second round of object snapping on top of it. miSnapRound, mSnappedMasterLine and
 * mTempLinesConnection carry that state between the two rounds and into updateConnections, which
 * runs when the undo command completes after a drag. stopDragging and cancelDragging both end with
 * finalizeDragging, which ends the handlers, releases the point and removes the loupe.
 */
using System;
using System.Collections.Generic;
using Geometry.Core.Calc;
using Geometry.Core.Controllers.Connections;
using Geometry.Core.Model;
using Geometry.Core.Model.Connections;
using Geometry.Core.Model.Intersections;
using Geometry.Core.UI.Objects;
using Common.Core;

namespace Geometry.Core.Controllers
{
    /// <summary>
    /// Dragging controller for PointGraphObject; most snapping overrides behave differently when
    /// the point is an endpoint of a LineGraphObject (its Owner), using that line's other endpoint
    /// as a fixed pivot.
    /// </summary>
    public class PointMoveController : GraphObjectDraggingController
    {
        #region Constants

        /// <summary>
        /// Angular tolerance in radians, compared against differences between segment angles in
        /// snapPerpendicular, snapParallel and snapToCircleTangent.
        /// </summary>
        private const double hitAngle = 0.08726646259971647;
        /// <summary>
        /// Values of miSnapRound: the first round tries angle-style snaps (axis, perpendicular,
        /// parallel, tangent) and base snapping; the second round, entered only after such a snap,
        /// accepts only targets that keep the constrained direction.
        /// </summary>
        protected const int SNAP_ROUND_ANGLE = 0;
        protected const int SNAP_ROUND_OBJECT = 1;

        #endregion

        #region Data

        /// <summary>
        /// Each handler begins tracking in startDraggingObject and ends it in finalizeDragging; the
        /// lines handler works on the owner line rather than the point and also carries the
        /// perpendicular, parallel and tangent flags set during snapping.
        /// </summary>
        readonly IntersectionConnectionHandler mIntersectionConnectionHandler = new IntersectionConnectionHandler();
        readonly LinesConnectionHandler mLinesConnectionHandler = new LinesConnectionHandler();
        readonly VertexConnectionHandler mVertexConnectionHandler = new VertexConnectionHandler();
        /// <summary>
        /// Magnifier created at drag start when getIsLoupeVisible returns true, moved after every
        /// committed drag step and removed by hideLoupe.
        /// </summary>
        GraphLoupeObject mLoupe;
        /// <summary>
        /// Point being dragged; null outside a drag or when the dragged object is not a point, and
        /// set back to null by finalizeDragging.
        /// </summary>
        PointGraphObject mPoint;
        /// <summary>
        /// Line, or circle for tangents, that the first snap round constrained the point against;
        /// reset at the start of every snapPoint and passed by updateConnections as the master of
        /// the lines connection.
        /// </summary>
        GraphObject mSnappedMasterLine;
        /// <summary>
        /// Disabled perpendicular, parallel or tangent connection built during snapping to describe
        /// the constraint found; replaced on each new constraint, then disconnected in
        /// updateConnections and handed to the lines handler as a template.
        /// </summary>
        GraphObjectConnection mTempLinesConnection;
        /// <summary>
        /// Reset to false on every snapPoint; while true, onSnappedToObject skips the base
        /// notification.
        /// </summary>
        bool mbFeatureActivated;
        /// <summary>
        /// Whether the last dragPointTo actually moved the point, exposed through
        /// getDidPointChange.
        /// </summary>
        protected bool mbPointChanged;
        /// <summary>
        /// Set only by stopDragging, so completeUndoRedoCommand updates connections at the end of a
        /// drag and not on other completions; cleared after each completion.
        /// </summary>
        bool mbUpdateConnection;
        /// <summary>
        /// Coordinates at drag start: the base for computing the dragged target, restored by
        /// cancelDragging, and recorded as the undo "before" values.
        /// </summary>
        protected double mdOriginalX;
        protected double mdOriginalY;
        /// <summary>
        /// Current snap round; snapToLine or snapToCircle switch it to SNAP_ROUND_OBJECT, and
        /// snapPoint always sets it back to SNAP_ROUND_ANGLE when it finishes.
        /// </summary>
        int miSnapRound;
        /// <summary>
        /// Reused by dragPointTo on every move so no new Point is allocated per drag step; its
        /// contents only mean something during that call.
        /// </summary>
        Point _ptCache = new Point( 0, 0 );

        #endregion

        #region Initialization
        public PointMoveController()
            : base(GraphObjectType.Point)
        {
            // Sets the base class's drag start delay for point dragging.
            miDragStartDelay = 200;
        }

        #endregion

        #region Operations
        public PointGraphObject getPoint()
        {
            return mPoint;
        }

        /// <summary>
        /// Replaces the dragged point directly, without the hiding, selection or handler setup that
        /// startDraggingObject performs.
        /// </summary>
        public void setPoint( PointGraphObject aValue )
        {
            mPoint = aValue;
        }

        #endregion

        #region Overrides

        public override GraphControllerPriority Priority
        {
            get
            {
                return GraphControllerPriority.Medium;
            }
        }

        /// <summary>
        /// Removes any loupe still on the paper before the base deactivation, so the loupe does not
        /// outlive the controller.
        /// </summary>
        public override void Deactivate()
        {
            hideLoupe();
            base.Deactivate();
        }

        /// <summary>
        /// A hit on the point through the base test wins first; hitTestPoint is the fallback and is
        /// the only one of the two that receives aObjectPoint.
        /// </summary>
        protected override bool hitTestObject( GraphObject aObject, double x, double y, Point aObjectPoint )
        {
            // Hit the point itself
            if ( base.hitTestObject( aObject, x, y, null ) )
            {
                return true;
            }

            return hitTestPoint( aObject as PointGraphObject, x, y, aObjectPoint );
        }

        /// <summary>
        /// Prepares a drag: base setup, then the point-specific state, then the undo command and
        /// the loupe; the last two run even when aObject is not a point.
        /// </summary>
        protected override void startDraggingObject( GraphObject aObject, CommonTouchSequence aEvent )
        {
            base.startDraggingObject( aObject, aEvent );

            mPoint = aObject as PointGraphObject;
            // For a point, it is hidden and invalidated so its old image repaints, its coordinates
            // are saved, it becomes the only selection and is shown again, and handler tracking
            // begins.
            if ( mPoint != null )
            {
                // Hide the point being dragged							
                mPoint.Visible = false;
                mPoint.Label.Visible = false;
                mPoint.IsMoving = true;
                Paper.InvalidateObject( mPoint );

                // save point original position
                mdOriginalX = mPoint.X;
                mdOriginalY = mPoint.Y;

                // Dragging leaves only the moved point selected; finalizeDragging unselects it
                // again.
                Paper.Selection.clear();
                Paper.Selection.select( mPoint );
                mPoint.Visible = true;
                mPoint.Label.Visible = true;

                // Every BeginObjectChange here has a matching EndObjectChange in finalizeDragging,
                // including the one for the owner line.
                mVertexConnectionHandler.BeginObjectChange( mPoint );
                mIntersectionConnectionHandler.BeginObjectChange( mPoint );

                if ( mPoint.Owner is LineGraphObject )
                {
                    mLinesConnectionHandler.BeginObjectChange( mPoint.Owner );
                }
            }

            // Opens the undo command into which stopDragging later records X and Y.
            beginUndoRedoOperation();

            showLoupe();
        }

        /// <summary>
        /// A press that ends without dragging still had IsMoving set by startDraggingObject, so it
        /// is cleared here and the point and selection are repainted.
        /// </summary>
        protected override void notifyObjectClicked()
        {
            if (mPoint != null)
            {
                mPoint.IsMoving = false;
                Paper.InvalidateObject(mPoint);
                Paper.Selection.invalidateSelection();
            }
            base.notifyObjectClicked();
        }

        /// <summary>
        /// Ends a drag in a fixed order: the flag makes the following completion update
        /// connections, the undo step is written (X and Y are recorded when a command exists,
        /// otherwise the command is only completed), and only then is the drag finalized, because
        /// finalizeDragging sets mPoint to null while completeUndoRedoCommand passes mPoint to
        /// updateConnections.
        /// </summary>
        protected override void stopDragging( CommonTouchSequence aEvent )
        {
            mbUpdateConnection = true;
            if ( mCommand != null )
            {
                recordObjectUndoRedoChange();
            }
            else
            {
                completeUndoRedoCommand();
            }

            finalizeDragging();

            base.stopDragging( aEvent );
        }

        /// <summary>
        /// Calls updateConnections only for a completion that follows stopDragging and has an open
        /// command; the flag is cleared in every case so later completions do not repeat the
        /// update.
        /// </summary>
        protected override void completeUndoRedoCommand()
        {
            base.completeUndoRedoCommand();

            if ( mbUpdateConnection && mCommand != null )
            {
                updateConnections( mPoint );
            }

            mbUpdateConnection = false;
        }

        /// <summary>
        /// Turns the snap result of the finished drag into persistent connections inside the
        /// current command, so they belong to the same undo step. The temporary constraint is
        /// cleared first, dependent connections are broken if nothing was snapped, the owner line
        /// is linked to the master line, and then the point is attached to an intersection, another
        /// point or a curve.
        /// </summary>
        protected virtual void updateConnections( PointGraphObject aPoint )
        {
            // Kept before the field is cleared so the disconnected constraint can still be given
            // to the lines handler as its template below.
            GraphObjectConnection oldLinesConnectionHandler = mTempLinesConnection;

            // Cleanup temporal connections
            if ( mTempLinesConnection != null )
            {
                mTempLinesConnection.Disconnect();
                mTempLinesConnection = null;
            }

            // Nothing persistent is created when isPersistentSnappingEnabled returns false or
            // there is no point.
            if ( isPersistentSnappingEnabled( aPoint ) && aPoint != null )
            {
                GraphObject lSnappedObject = getSnappedObject();

                // if no object connects for this move then remove connection
                // with the old dependents.
                if ( lSnappedObject == null )
                {
                    // A drag that ends on no object releases the point from the connections in
                    // which it is a dependent, using the current command.
                    breakConnectionsAsDependent( aPoint );
                }


                // Connect to the master line
                if ( aPoint.Owner != null )
                {
                    // UpdateConnection is called with a null master when no line constrained the
                    // drag; only a locked master line skips the call.
                    if ( mSnappedMasterLine == null ||
                        !mSnappedMasterLine.IsLocked )
                    {
                        mLinesConnectionHandler.setTemplate( oldLinesConnectionHandler );
                        mLinesConnectionHandler.UpdateConnection( aPoint.Owner, mSnappedMasterLine, mCommand );
                    }
                }

                // Connect to a intersection of lines
                if ( mSnappedMasterLine == null && mSnappedIntersection != null && miIntersectionIndex >= 0 )
                {
                    // An intersection is used only when no master line constrained the drag,
                    // snapping set an intersection index of zero or more, and neither crossing
                    // object is locked.
                    if ( !mSnappedIntersection.Object1.IsLocked && !mSnappedIntersection.Object2.IsLocked )
                    {
                        mIntersectionConnectionHandler.connectToIntersection( aPoint, mSnappedIntersection, miIntersectionIndex, mCommand );
                    }
                }
                else if ( lSnappedObject is PointGraphObject && mSnappedIntersection == null && !lSnappedObject.IsLocked )
                {
                    // Point-to-point connection when the drop target is another unlocked point and
                    // no intersection was chosen.
                    mVertexConnectionHandler.UpdateConnection( aPoint, lSnappedObject, mCommand );
                }
                // Connect to the snapped object (not other point)
                if ( mSnappedIntersection == null && lSnappedObject != null && !lSnappedObject.IsLocked )
                {
                    // Line and curve targets get a vertex connection to the object itself; any
                    // snapped type not listed here gets no connection in this step.
                    if ( getSnappedObject() is LineGraphObject ||
                        getSnappedObject() is CircleGraphObject ||
                        getSnappedObject() is ArcGraphObject ||
                        getSnappedObject() is EllipseGraphObject ||
                        getSnappedObject() is ParabolaGraphObject ||
                        getSnappedObject() is HyperbolaGraphObject ||
                        getSnappedObject() is PlainHyperbolaGraphObject )
                    {
                        mVertexConnectionHandler.UpdateConnection( aPoint, getSnappedObject(), mCommand );
                    }
                }
            }
        }

        /// <summary>
        /// Hook for subclasses to decide persistence per point; the default only consults the
        /// controller options.
        /// </summary>
        protected virtual bool isPersistentSnappingEnabled( PointGraphObject aPoint )
        {
            return getGlobalPersistentSnappingEnabled();
        }

        protected bool getGlobalPersistentSnappingEnabled()
        {
            // True unless the NoPersistentSnapping bit is set in Options.
            return ( Options & GraphControllerOption.NoPersistentSnapping ) == 0;
        }

        /// <summary>
        /// Virtual so subclasses can change how the undo command for a drag is opened.
        /// </summary>
        protected virtual void beginUndoRedoOperation()
        {
            startUndoRedoCommand();
        }

        /// <summary>
        /// Records the move as two property changes, X and Y, from the drag-start values to the
        /// final ones, then commits the command; does nothing without a point.
        /// </summary>
        protected virtual void recordObjectUndoRedoChange()
        {
            if ( mPoint != null )
            {
                recordUndoRedoChange( mPoint, "X", mdOriginalX, mPoint.X );
                recordUndoRedoChange( mPoint, "Y", mdOriginalY, mPoint.Y );
                commitUndoRedoCommand();
            }
        }

        /// <summary>
        /// Abandons a drag: the point is put back at its starting coordinates before
        /// finalizeDragging clears mPoint, and mObject, which finalizeDragging leaves set, then
        /// commits the restored position.
        /// </summary>
        protected override void cancelDragging( CommonTouchSequence aEvent )
        {
            base.cancelDragging( aEvent );

            if ( mPoint != null )
            {
                // Move back the point
                mPoint.X = mdOriginalX;
                mPoint.Y = mdOriginalY;
            }

            finalizeDragging();

            // Remove line from current move
            if ( mObject != null )
            {
                mObject.CommitChanges();
            }
        }

        /// <summary>
        /// Reverses the drag-time state set by startDraggingObject: the handlers end (the owner
        /// line's included), the point is shown, unselected and repainted, and mPoint is released.
        /// The loupe is removed even when no point was dragged.
        /// </summary>
        protected virtual void finalizeDragging()
        {
            if ( mPoint != null )
            {
                mPoint.IsMoving = false;
                mIntersectionConnectionHandler.EndObjectChange( mPoint );
                mVertexConnectionHandler.EndObjectChange( mPoint );

                if ( mPoint.Owner is LineGraphObject )
                {
                    mLinesConnectionHandler.EndObjectChange( mPoint.Owner );
                }

                // Unhide the point being dragged
                mPoint.Visible = true;
                mPoint.Label.Visible = true;
                Paper.Selection.unselect( mPoint );
                Paper.InvalidateObject( mPoint );

                mPoint = null;
            }

            hideLoupe();
        }

        /// <summary>
        /// Calls after the first do nothing, because mLoupe is set to null once it is removed.
        /// </summary>
        protected void hideLoupe()
        {
            if ( mLoupe != null )
            {
                Paper.RemoveLoupe( mLoupe );
                mLoupe = null;
            }
        }

        protected double getOriginalX()
        {
            return mdOriginalX;
        }

        protected double getOriginalY()
        {
            return mdOriginalY;
        }

        /// <summary>
        /// Moves the point for one drag step and invalidates the selection only when the position
        /// changed, as judged by GeometryTools.compareNumbers on each coordinate.
        /// </summary>
        protected override void dragTo( double adScreenX, double adScreenY, double adLogicalX, double adLogicalY )
        {
            // Check if we're dragging a point
            if ( mPoint == null )
            {
                return;
            }

            // Copy of the position before snapping, since dragPointTo changes mPoint in place.
            var lOriginalPoint = new Point( mPoint.X, mPoint.Y );

            dragPointTo( adLogicalX, adLogicalY );

            // The new coordinates are committed on the point object before the selection check.
            mPoint.CommitChanges();

            // If the object changed its position then invalidate the selection as well
            if ( !GeometryTools.compareNumbers( lOriginalPoint.X, mPoint.X ) ||
                !GeometryTools.compareNumbers( lOriginalPoint.Y, mPoint.Y ) )
            {
                Paper.Selection.invalidateSelection();
            }
        }

        /// <summary>
        /// The loupe follows the point only after the base class commits a drag move.
        /// </summary>
        protected override void commitDragMove()
        {
            base.commitDragMove();

            moveLoupe();
        }

        /// <summary>
        /// Recentres the loupe on the point's current logical coordinates and captures its content
        /// again.
        /// </summary>
        protected void moveLoupe()
        {
            if ( mLoupe != null &&  mPoint != null )
            {
                mLoupe.setLocationX(mPoint.X);
                mLoupe.setLocationY(mPoint.Y);
                mLoupe.Capture();
            }
        }
        
        /// <summary>
        /// Creates the loupe at most once per drag, at the point's starting position; if the loupe
        /// is not wanted or there is no point, none exists for this drag.
        /// </summary>
        private void showLoupe()
        {
            // Capture loupe if setting changes or initially
            if ( getIsLoupeVisible() && mPoint != null )
            {
                if ( mLoupe == null )
                {
                    mLoupe = Paper.CreateLoupe();
                    mLoupe.setLocationX(mPoint.X);
                    mLoupe.setLocationY(mPoint.Y);
                    mLoupe.Capture();
                }
            }
        }

        /// <summary>
        /// Result of the most recent dragPointTo, for subclasses.
        /// </summary>
        protected bool getDidPointChange()
        {
            return mbPointChanged;
        }

        /// <summary>
        /// Computes the raw target from the drag distance rather than the finger position, so the
        /// point keeps its offset from the touch. Example: original (10, 5), drag started at
        /// logical (100, 100), finger now at (103, 98): the target passed to snapPoint is (13, 3).
        /// </summary>
        protected virtual void dragPointTo( double adLogicalX, double adLogicalY )
        {
            // The cache starts at the current position, and snapPoint writes the snapped position
            // into it.
            Point lPoint = _ptCache;
            lPoint.X = mPoint.X;
            lPoint.Y = mPoint.Y;
            snapPoint( lPoint, mdOriginalX + adLogicalX - getDragStartXLogical(),
                mdOriginalY + adLogicalY - getDragStartYLogical() );

            // Exact comparison: any change, however small, is applied and reported.
            mbPointChanged = ( mPoint.X != lPoint.X ) || ( mPoint.Y != lPoint.Y );

            if ( mbPointChanged )
            {
                mPoint.X = lPoint.X;
                mPoint.Y = lPoint.Y;
            }
        }

        /// <summary>
        /// Runs once per drag step. Every relation flag, the snap round, the feature flag and the
        /// master line are reset so nothing from the previous step survives; axis snapping is tried
        /// before object snapping, and the round is set back to the first at the end because
        /// snapToLine or snapToCircle may have switched it.
        /// </summary>
        protected override void snapPoint( Point aPoint, double adNewX, double adNewY )
        {
            mLinesConnectionHandler.setIsPerpendicular( false );
            mLinesConnectionHandler.setIsParallel( false );
            mLinesConnectionHandler.setIsTangent( false );
            miSnapRound = SNAP_ROUND_ANGLE;
            mbFeatureActivated = false;
            mSnappedMasterLine = null;

            // Snap first to axis
            if ( snapToAxis( aPoint, adNewX, adNewY ) )
            {
                // An axis snap replaces the target, so object snapping starts from the
                // axis-aligned position.
                adNewX = aPoint.X;
                adNewY = aPoint.Y;
            }

            // Snap to objects
            base.snapPoint( aPoint, adNewX, adNewY );

            miSnapRound = SNAP_ROUND_ANGLE;
        }

        /// <summary>
        /// Aligns a line endpoint with a horizontal or vertical direction around the line's other
        /// endpoint while keeping the distance to the target. Only the Start or End of an owning
        /// LineGraphObject qualifies; any other point returns false and leaves point unchanged.
        /// </summary>
        protected virtual bool snapToAxis( Point point, double x, double y )
        {
            if ( mPoint == null || mPoint.Owner == null || !( mPoint.Owner is LineGraphObject ) )
            {
                return false;
            }

            LineGraphObject line = mPoint.Owner as LineGraphObject;
            PointGraphObject otherPoint = null;
            if ( line.Start == mPoint )
            {
                otherPoint = line.End;
            }
            else if ( line.End == mPoint )
            {
                otherPoint = line.Start;
            }
            else
            {
                return false;
            }

            var nx = otherPoint.X;
            var ny = otherPoint.Y;

            // The angle from the fixed endpoint to the target is converted to degrees, rounded
            // with roundTo and folded back toward the range -180..180 before it is turned back
            // into radians.
            double angle = GeometryTools.calcSegmentAngle( nx, ny, x, y );
            angle = GeometryTools.toDegree( angle );
            angle = GeometryTools.roundTo( angle, 5 );
            if ( angle >= 180 )
                angle -= 360;
            else if ( angle <= -180 )
                angle += 360;
            angle = GeometryTools.toRadians( angle );

            // Accepted directions are -90, 90, 0 and 180 degrees, as judged by compareAngles.
            if ( GeometryTools.compareAngles( angle, -Math.PI / 2 ) ||
                GeometryTools.compareAngles( angle, Math.PI / 2 ) ||
                GeometryTools.compareAngles( angle, 0 ) ||
                GeometryTools.compareAngles( angle, Math.PI ) )
            {
                // The target moves onto the exact axis at its own distance. Example: a fixed
                // endpoint at (2, 3) and a target at (7, 3.01) give a distance of about 5.00001;
                // if the angle matches 0, the point becomes (7.00001, 3).
                double l = GeometryTools.distance( nx, ny, x, y );
                nx += l * Math.Cos( angle );
                ny += l * Math.Sin( angle );
                point.X = nx;
                point.Y = ny;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reports a snap through the base class only while mbFeatureActivated is false.
        /// </summary>
        protected override void onSnappedToObject()
        {
            if ( !mbFeatureActivated )
            {
                base.onSnappedToObject();
            }
        }

        /// <summary>
        /// In the first round a line can constrain the dragged line's angle: on success the point
        /// moves there, a second, object round runs from that position, and mSnappedMasterLine
        /// remembers the constraining line. Otherwise the first round uses plain base line
        /// snapping, and the second round accepts only targets that keep the constrained direction.
        /// </summary>
        protected override bool snapToLine( LineGraphObject aObject, Point aPoint, double adNewX, double adNewY )
        {
            if ( mPoint != null )
            {
                if ( miSnapRound == SNAP_ROUND_ANGLE && snapLineAngle( aObject, aPoint, adNewX, adNewY ) )
                {
                    // mPoint is updated before the second round because calculations there, such
                    // as the owner line's intersections with a circle, use the point's current
                    // position.
                    mPoint.X = aPoint.X;
                    mPoint.Y = aPoint.Y;

                    // Try to snap to graph objects.
                    miSnapRound = SNAP_ROUND_OBJECT;
                    snapToGraphObjects( aPoint, adNewX, adNewY );

                    mSnappedMasterLine = aObject;

                    return true;
                }

                // A line that has an endpoint in any existing connection of the point is refused
                // outright, before either round's checks.
                if(mPoint.Connections != null)
                    foreach(GraphObjectConnection conn in mPoint.Connections)
                    {
                        if(conn.Objects.IndexOf(aObject.Start)>=0 || conn.Objects.IndexOf(aObject.End)>=0)
                            return false;
                    }
            }

            if ( miSnapRound == SNAP_ROUND_ANGLE )
            {
                return base.snapToLine( aObject, aPoint, adNewX, adNewY );
            }
            else if ( miSnapRound == SNAP_ROUND_OBJECT && mPoint != null )
            {
                // Snap to line points
                if ( mPoint.Owner is LineGraphObject )
                {
                    // Second round: the line's own endpoints are tried first through snapToPoint,
                    // which in this round accepts only points on the constrained direction.
                    if ( snapToPoint( aObject.Start, aPoint, adNewX, adNewY ) )
                    {
                        return true;
                    }
                    else if ( snapToPoint( aObject.End, aPoint, adNewX, adNewY ) )
                    {
                        return true;
                    }
                    else if ( hitTestGraphLine( aObject, adNewX, adNewY ) )
                    {
                        // Otherwise the point slides along its constrained direction, from the
                        // fixed endpoint through the angle-snapped position, until it meets the
                        // touched line, so it keeps both the angle and contact with aObject.
                        LineGraphObject lLine = mPoint.Owner as LineGraphObject;
                        PointGraphObject lOtherPoint = ( lLine.Start == mPoint ) ? lLine.End : lLine.Start;

                        LineEquation eq1 = GeometryTools.lineEquation( lOtherPoint.X, lOtherPoint.Y,
                            aPoint.X, aPoint.Y );
                        LineEquation eq2 = GeometryTools.lineEquationPoints( aObject.Start, aObject.End );

                        Point intersect = GeometryTools.lineIntersection( eq1, eq2 );
                        // When lineIntersection returns null the method falls through and reports
                        // no snap.
                        if ( intersect != null )
                        {
                            aPoint.X = intersect.X;
                            aPoint.Y = intersect.Y;
                            setSnappedObject(aObject);
                            return true;
                        }
                    }
                }
            }
            
            return false;
        }

        /// <summary>
        /// Second-round snap of a line endpoint onto a touched ellipse or arc: among the owner
        /// line's intersections with the object, the one nearest the angle-snapped position is
        /// chosen. mPoint is moved to aPoint only while getIntersections runs and is restored
        /// before returning, whatever the result.
        /// </summary>
        private bool snapToLineIntersectionWith( GraphObject aObject, double adNewX, double adNewY, Point aPoint )
        {
            if ( mPoint == null || !( mPoint.Owner is LineGraphObject ) )
            {
                return false;
            }

            bool hit = false;
            if ( aObject is EllipseGraphObject && hitTestEllipse( aObject as EllipseGraphObject, adNewX, adNewY ) ||
                aObject is ArcGraphObject && hitTestArc( aObject as ArcGraphObject, adNewX, adNewY ) )
            {
                double curPointX = mPoint.X;
                double curPointY = mPoint.Y;
                mPoint.X = aPoint.X;
                mPoint.Y = aPoint.Y;
                List<Point> intersections = GeometryTools.getIntersections( mPoint.Owner, aObject, false );

                Point p = null;
                if ( intersections != null )
                {
                    // -1 marks that no candidate has been found yet, so the first intersection is
                    // always taken; on equal distances the earlier one is kept.
                    double minDist = -1;
                    foreach ( Point intersection in intersections )
                    {
                        double dist = GeometryTools.distance( mPoint.X, mPoint.Y,
                            intersection.X, intersection.Y );

                        if ( minDist < 0 || dist < minDist )
                        {
                            minDist = dist;
                            p = intersection;
                        }
                    }
                }

                // A null or empty intersection list leaves aPoint untouched and returns false.
                if ( p != null )
                {
                    aPoint.X = p.X;
                    aPoint.Y = p.Y;
                    hit = true;

                    setSnappedObject(aObject);
                }

                mPoint.X = curPointX;
                mPoint.Y = curPointY;
            }

            return hit;
        }

        /// <summary>
        /// Ellipses use base snapping in the first round and, in the second, only their
        /// intersections with the dragged line.
        /// </summary>
        protected override bool snapToEllipse( EllipseGraphObject aObject, Point aPoint, double adNewX, double adNewY )
        {
            if ( miSnapRound == SNAP_ROUND_ANGLE )
            {
                return base.snapToEllipse( aObject, aPoint, adNewX, adNewY );
            }
            else
            {
                return snapToLineIntersectionWith( aObject, adNewX, adNewY, aPoint );
            }
        }

        /// <summary>
        /// Same split as snapToEllipse, applied to arcs.
        /// </summary>
        protected override bool snapToArc( ArcGraphObject aObject, Point aPoint, double adNewX, double adNewY )
        {
            if ( miSnapRound == SNAP_ROUND_ANGLE )
            {
                return base.snapToArc( aObject, aPoint, adNewX, adNewY );
            }
            else
            {
                return snapToLineIntersectionWith( aObject, adNewX, adNewY, aPoint );
            }
        }

        /// <summary>
        /// Tries the angle constraints against aLine, perpendicular before parallel, and records
        /// the winning relation in the lines handler for updateConnections. A line with either
        /// endpoint dependent in a vertex-to-vertex connection gets no angle snapping.
        /// </summary>
        protected virtual bool snapLineAngle( LineGraphObject aObject, Point aPoint, double adNewX, double adNewY )
        {
            // Disable angle snapping for line vertex point connected to an existing vertex
            if ( mPoint.Owner is LineGraphObject )
            {
                LineGraphObject lline = mPoint.Owner as LineGraphObject;
                if ( isConnectedToVertex( lline.Start ) || isConnectedToVertex( lline.End ) )
                {
                    return false;
                }
            }

            if ( snapPerpendicular( aObject, aPoint, adNewX, adNewY ) )
            {
                mLinesConnectionHandler.setIsPerpendicular( true );
                mLinesConnectionHandler.setIsParallel( false );
                mLinesConnectionHandler.setIsTangent( false );
                return true;
            }

            if ( snapParallel( aObject, aPoint, adNewX, adNewY ) )
            {
                mLinesConnectionHandler.setIsPerpendicular( false );
                mLinesConnectionHandler.setIsParallel( true );
                mLinesConnectionHandler.setIsTangent( false );
                return true;
            }

            return false;
        }

        /// <summary>
        /// Keeps the dragged line perpendicular to aLine, but only where a perpendicular connection
        /// between the two already exists with the owner line on the dependent side. The owner line
        /// turns around its fixed endpoint so the angle at the crossing becomes a right angle, the
        /// endpoint is pulled onto aLine when it is close, and a disabled
        /// PerpendicularLinesConnection is stored as the temporary constraint.
        /// </summary>
        protected virtual bool snapPerpendicular( LineGraphObject aLine, Point aPoint, double adNewX, double adNewY )
        {
            // Check if this is a line using its vertex
            if ( !( mPoint.Owner is LineGraphObject ) )
            {
                return false;
            }

            // Check lines with the same vertex
            LineGraphObject line = mPoint.Owner as LineGraphObject;
            if ( line == aLine )
            {
                return false;
            }
            
            // cleanup old temp connections
            if ( mTempLinesConnection != null )
            {
                // Any earlier temporary constraint is dropped once the two lines differ, even if
                // this call then returns false.
                mTempLinesConnection.Disconnect();
                mTempLinesConnection = null;
            }

            // Detect what is connected with the moving line
            bool moveObjectIsDependentSlave = false;
            bool moveObjectHasPerpendicularConnection = false;
            // A perpendicular connection in which the owner line is not dependent stops the snap
            // immediately.
            foreach(GraphObjectConnection conn in line.Connections)
            {
                if (conn.Objects.IndexOf( aLine ) >= 0)
                {
                    if (conn.Type == GraphObjectConnectionType.PerpendicularLines)
                    {
                        moveObjectHasPerpendicularConnection = true;
                    }

                    if ( !conn.IsDependentObject( line ) && conn.Type == GraphObjectConnectionType.PerpendicularLines)
                    {
                        return false;
                    }

                    if ( conn.Type == GraphObjectConnectionType.PerpendicularLines && conn.IsDependentObject( line ) )
                    {
                        moveObjectIsDependentSlave = true;
                    }
                }
            }

            if( !moveObjectHasPerpendicularConnection )
            {
                return false;
            }

            bool constraint = moveObjectHasPerpendicularConnection;
            // The "pbisector" subtype is handled only when it is the dependent side of the
            // perpendicular connection.
            if ( line.SubType == "pbisector" && !moveObjectIsDependentSlave )
            {
                // A perpendicular bisector need to know if is defined by other lines before any perpendicular line
                return false;
            }
            else if ( line.SubType == "pbisector" && moveObjectIsDependentSlave )
            {
                constraint = true;
            }

            // Check if aLine with line intersects
            Point intersPoint = GeometryTools.lineObjectIntersection( aLine, line );
            // Lines without an intersection, or whose segments, with their extension flags, do not
            // pass through it, cannot be made perpendicular.
            if ( intersPoint == null )
            {
                return false;
            }
            // hitTestLine is given screen coordinates here, so the logical intersection is
            // converted first.
            intersPoint.X = Converter.LogicalXToScreen( intersPoint.X );
            intersPoint.Y = Converter.LogicalYToScreen( intersPoint.Y );

            // Check hit test at intersection point
            if ( !hitTestLine( aLine.Start, aLine.End, intersPoint.X, intersPoint.Y,
                aLine.IsStartExtended, aLine.IsEndExtended ) )
            {
                return false;
            }
            if ( !hitTestLine( line.Start, line.End, intersPoint.X, intersPoint.Y,
                line.IsStartExtended, line.IsEndExtended ) )
            {
                return false;
            }

            // Convert snap point to logical coordinates
            Point snapPoint = new Point( Converter.ScreenXToLogical( adNewX ), Converter.ScreenYToLogical( adNewY ) );

            // Calculate the angle of the aLine
            PointGraphObject otherPoint = ( line.Start == mPoint ) ? line.End : line.Start;
            // Angle at the crossing between aLine and the line from the fixed endpoint to the
            // target.
            double intersectAngle = GeometryTools.calcIntersectionAnglePoints(
                aLine.Start.X, aLine.Start.Y, 
                aLine.End.X, aLine.End.Y, 
                otherPoint.X, otherPoint.Y, 
                snapPoint.X, snapPoint.Y );

            // constraint is already true here, so this block runs whenever the hit tests above
            // passed.
            if ( Math.Abs( intersectAngle - Math.PI / 2 ) <= hitAngle ||
                constraint )
            {
                // Calculate the perpendicular line at the intersecting point
                double intersectingLineAngle = GeometryTools.calcSegmentAngle2( aLine.Start, aLine.End );
                double lineAngle = GeometryTools.calcSegmentAngle( otherPoint.X, otherPoint.Y,
                    snapPoint.X, snapPoint.Y );
                // Turn that makes the owner line perpendicular, folded into -pi/2..pi/2 so the
                // smaller turn is used. Example: aLine at 0 and the owner line at 1.396 rad give 0
                // - 1.396 - 1.571 = -2.967, which folds to 0.175, so the new angle is 1.571, a
                // right angle.
                double deltaAngle = intersectingLineAngle - lineAngle - Math.PI / 2;
                if ( deltaAngle >= Math.PI / 2 )
                {
                    deltaAngle -= Math.PI;
                }
                else if ( deltaAngle <= -Math.PI / 2 )
                {
                    deltaAngle += Math.PI;
                }

                // delta angle can be a value greater than PI/2 if the line is in perpendicular bisector mode
                if ( deltaAngle >= Math.PI / 2 )
                {
                    deltaAngle -= Math.PI;
                }
                else if ( deltaAngle <= -Math.PI / 2 )
                {
                    deltaAngle += Math.PI;
                }

                // The endpoint keeps its distance from the fixed endpoint; only its direction
                // changes.
                lineAngle += deltaAngle;
                double deltaLength = GeometryTools.distance( otherPoint.X, otherPoint.Y, snapPoint.X, snapPoint.Y );
                aPoint.X = otherPoint.X + deltaLength * Math.Cos( lineAngle );
                aPoint.Y = otherPoint.Y + deltaLength * Math.Sin( lineAngle );

                LineEquation eq1 = GeometryTools.lineEquationPoints( aLine.Start, aLine.End );
                LineEquation eq2 = GeometryTools.lineEquation( otherPoint.X, otherPoint.Y, aPoint.X, aPoint.Y );

                // If the turned endpoint lies within the hit distance of the crossing with aLine,
                // measured in pixels through PixelScale, it is placed exactly on the crossing.
                Point intersect = GeometryTools.lineIntersection( eq1, eq2 );
                if ( intersect != null )
                {
	                double dist = GeometryTools.distance( aPoint.X, aPoint.Y, intersect.X, intersect.Y );
	                dist *= Converter.PixelScale;
	
	                if ( dist <= getHitDistance() )
	                {
	                    aPoint.X = intersect.X;
	                    aPoint.Y = intersect.Y;
	                }
                }

                // Connect the perpendicular connection
                mTempLinesConnection = new PerpendicularLinesConnection();
                // The constraint connection is created disabled and holds the owner line first,
                // then aLine; updateConnections later disconnects it and passes it to the lines
                // handler.
                mTempLinesConnection.Enabled = false;
                mTempLinesConnection.AddObject( line );
                mTempLinesConnection.AddObject( aLine );

                return true;
            }

            return false;
        }

        /// <summary>
        /// Parallel counterpart of snapPerpendicular: it requires an existing
        /// ParallelLinesConnection with the owner line on the dependent side, skips "pbisector"
        /// lines, and turns the owner line around its fixed endpoint to aLine's direction or its
        /// opposite, whichever is nearer.
        /// </summary>
        protected virtual bool snapParallel( LineGraphObject aLine, Point aPoint, double adNewX, double adNewY )
        {
            // Check if this is a line using its vertex
            if ( !( mPoint.Owner is LineGraphObject ) )
            {
                return false;
            }

            // Check lines with the same vertex
            LineGraphObject line = mPoint.Owner as LineGraphObject;
            if ( line == aLine)
            {
                return false;
            }

            // Check if this is a perpendicular bisector
            if ( line.SubType == "pbisector" )
            {
                return false;
            }

            // cleanup old temp connections
            if ( mTempLinesConnection != null )
            {
                mTempLinesConnection.Disconnect();
                mTempLinesConnection = null;
            }

            // Detect what is connected with the moving line
            bool constraint = false;
            // A parallel connection in which the owner line is not the dependent side ends the
            // snap.
            foreach ( GraphObjectConnection conn in line.Connections )
            {
                if ( conn.Objects.IndexOf( aLine ) >= 0 )
                {
                    if ( conn.Type == GraphObjectConnectionType.ParallelLines )
                    {
                        constraint = true;
                    }

                    if ( !conn.IsDependentObject( line ) && conn.Type == GraphObjectConnectionType.ParallelLines )
                    {
                        return false;
                    }
                }
            }

            if ( !constraint )
            {
                return false;
            }

            // Convert snap point to logical coordinates
            PointGraphObject otherPoint = ( line.Start == mPoint ) ? line.End : line.Start;
            Point snapPoint = new Point( Converter.ScreenXToLogical( adNewX ), Converter.ScreenYToLogical( adNewY ) );

            // Calculate the angle of the aLine
            double intersectingLineAngle = GeometryTools.calcSegmentAngle2( aLine.Start, aLine.End );
            double lineAngle = GeometryTools.calcSegmentAngle( otherPoint.X, otherPoint.Y,
                snapPoint.X, snapPoint.Y );

            double deltaLogicalAngle = Math.Abs( intersectingLineAngle - lineAngle );
            // Check if it's near some angles
            if ( constraint ||
                Math.Abs( deltaLogicalAngle ) <= hitAngle ||
                Math.Abs( deltaLogicalAngle - Math.PI ) <= hitAngle ||
                Math.Abs( deltaLogicalAngle - 2 * Math.PI ) <= hitAngle )
            {
                // The difference is folded into -pi/2..pi/2 so the line turns by the smaller
                // amount. Example: aLine at 0.1 and the owner line at 3.2 give -3.1, which folds
                // to 0.0416, so the new angle is 3.2416, that is 0.1 + pi: parallel but pointing
                // the other way.
                double deltaAngle = intersectingLineAngle - lineAngle;
                if ( deltaAngle >= Math.PI / 2 )
                {
                    deltaAngle -= Math.PI;
                }
                else if ( deltaAngle <= -Math.PI / 2 )
                {
                    deltaAngle += Math.PI;
                }

                if ( deltaAngle >= Math.PI / 2 )
                {
                    deltaAngle -= Math.PI;
                }
                else if ( deltaAngle <= -Math.PI / 2 )
                {
                    deltaAngle += Math.PI;
                }

                double newLineAngle = lineAngle + deltaAngle;

                // Calculate the parallel line
                double deltaLength = GeometryTools.distance( otherPoint.X, otherPoint.Y,
                    snapPoint.X, snapPoint.Y );
                // The endpoint keeps its distance from the fixed endpoint.
                aPoint.X = otherPoint.X + deltaLength * Math.Cos( newLineAngle );
                aPoint.Y = otherPoint.Y + deltaLength * Math.Sin( newLineAngle );

                // Connect the parallel connection
                mTempLinesConnection = new ParallelLinesConnection();
                // Stored disabled with the owner line first, as in the perpendicular case.
                mTempLinesConnection.Enabled = false;
                mTempLinesConnection.AddObject( line );
                mTempLinesConnection.AddObject( aLine );

                return true;
            }

            return false;
        }

        /// <summary>
        /// Point targets that already share any connection with the dragged point, and the point
        /// itself, are refused. The first round uses base snapping; the second accepts a touched
        /// point only when it lies on the constrained direction from the line's fixed endpoint, as
        /// judged by compareNumbers on the two angles.
        /// </summary>
        protected override bool snapToPoint( PointGraphObject aObject, Point aPoint, double adNewX, double adNewY )
        {
            if ( mPoint != null )
            {
                if ( mPoint.Connections != null )
                    foreach( GraphObjectConnection conn in mPoint.Connections )
                    {
                        if ( conn.Objects.IndexOf( aObject ) >= 0 )
                            return false;
                    }
            }

            if ( mPoint == aObject )
            {
                return false;
            }

            if ( miSnapRound == SNAP_ROUND_ANGLE )
            {
                return base.snapToPoint( aObject, aPoint, adNewX, adNewY );
            }
            else if ( miSnapRound == SNAP_ROUND_OBJECT )
            {
                // this feature is allowed in the second round
                if ( mPoint != null && mPoint.Owner is LineGraphObject && hitTestPoint( aObject, adNewX, adNewY ) )
                {
                    LineGraphObject lLine = mPoint.Owner as LineGraphObject;
                    PointGraphObject lOtherPoint = ( lLine.Start == mPoint ) ? lLine.End : lLine.Start;

                    double lineAngle = GeometryTools.calcSegmentAngle( lOtherPoint.X, lOtherPoint.Y,
                        aPoint.X, aPoint.Y );

                    double objLineAngle = GeometryTools.calcSegmentAngle( lOtherPoint.X, lOtherPoint.Y,
                        aObject.X, aObject.Y );
                    if ( GeometryTools.compareNumbers( lineAngle, objLineAngle ) )
                    {
                        aPoint.X = aObject.X;
                        aPoint.Y = aObject.Y;
                        setSnappedObject(aObject);
                        return true;
                    }
                }

                return false;
            }

            return false;
        }

        /// <summary>
        /// First round: for a line endpoint a tangent snap is tried before base circle snapping,
        /// and on success the second round runs from the tangent position. Second round: a line
        /// endpoint snaps to where its line meets the circle.
        /// </summary>
        protected override bool snapToCircle( CircleGraphObject aObject, Point aPoint, double adNewX, double adNewY )
        {
            if ( miSnapRound == SNAP_ROUND_ANGLE )
            {
                // Check for tangent conditions
                if ( mPoint != null && mPoint.Owner is LineGraphObject )
                {
                    LineGraphObject tangentLine = mPoint.Owner is LineGraphObject ? mPoint.Owner as LineGraphObject : null;
                    if ( snapToCircleTangent( tangentLine, aObject, aPoint, adNewX, adNewY ) )
                    {
                        // Stored on mPoint so the second round works from the tangent position.
                        mPoint.X = aPoint.X;
                        mPoint.Y = aPoint.Y;

                        miSnapRound = SNAP_ROUND_OBJECT;
                        snapToGraphObjects( aPoint, adNewX, adNewY );
                        return true;
                    }
                }

                return base.snapToCircle( aObject, aPoint, adNewX, adNewY );
            }
            else if ( miSnapRound == SNAP_ROUND_OBJECT )
            {
                if ( mPoint != null && mPoint.Owner is LineGraphObject )
                {
                    LineGraphObject lline = mPoint.Owner is LineGraphObject ? mPoint.Owner as LineGraphObject : null;
                    bool legit = snapFixedLinePointToCircle( lline, aObject, aPoint, adNewX, adNewY );
                    if ( legit)
                    {
                        setSnappedObject(aObject);
                    }
                    return legit;
                }

                return false;
            }

            return false;
        }

        /// <summary>
        /// Parabolas take part only in the first round; in the second they never snap.
        /// </summary>
        protected override bool snapToParabola( ParabolaGraphObject aObject, Point aPoint, double adNewX, double adNewY )
        {
            if ( miSnapRound == SNAP_ROUND_OBJECT )
            {
                return false;
            }
            else
            {
                return base.snapToParabola( aObject, aPoint, adNewX, adNewY );
            }
        }

        /// <summary>
        /// Same rule as snapToParabola, applied to hyperbolas.
        /// </summary>
        protected override bool snapToHyperbola( HyperbolaGraphObject aObject, Point aPoint, double adNewX, double adNewY )
        {
            if ( miSnapRound == SNAP_ROUND_OBJECT )
            {
                return false;
            }
            else
            {
                return base.snapToHyperbola( aObject, aPoint, adNewX, adNewY );
            }
        }

        /// <summary>
        /// Turns the dragged line into a tangent of the circle drawn from its fixed endpoint. This
        /// needs the SnapToTangent option, a line whose subtype is not "pbisector", and two tangent
        /// points; the target direction must lie within hitAngle of one of them, and the nearer one
        /// is used.
        /// </summary>
        protected virtual bool snapToCircleTangent( LineGraphObject aLine, CircleGraphObject aCircle, Point aPoint, double adNewX, double adNewY )
        {
            if ( !Options.HasFlag( GraphControllerOption.SnapToTangent ) )
                return false;

            if ( aLine.SubType == "pbisector" )
            {
                return false;
            }

            // get the not moving point
            PointGraphObject otherPoint = ( mPoint == aLine.End ) ? aLine.Start : aLine.End;
            // Fewer than two tangent points returned means no tangent snap.
            List<Point> tangentPoints = GeometryTools.getCircleTangentPoints( new Point( otherPoint.X, otherPoint.Y ), aCircle );

            if ( tangentPoints == null || tangentPoints.Count < 2 )
            {
                return false;
            }

            // Calculate the tangent points to the snap point
            double pt0X = tangentPoints[0].X;
            double pt0Y = tangentPoints[0].Y;
            double pt1X = tangentPoints[1].X;
            double pt1Y = tangentPoints[1].Y;
            double snapX = Converter.ScreenXToLogical( adNewX );
            double snapY = Converter.ScreenYToLogical( adNewY );

            double snapAngle = GeometryTools.calcSegmentAngle( otherPoint.X, otherPoint.Y,
                snapX, snapY );
            double angle0 = GeometryTools.calcSegmentAngle( otherPoint.X, otherPoint.Y,
                pt0X, pt0Y );
            double angle1 = GeometryTools.calcSegmentAngle( otherPoint.X, otherPoint.Y,
                pt1X, pt1Y );
            double angle0Delta = Math.Abs( snapAngle - angle0 );
            double angle1Delta = Math.Abs( snapAngle - angle1 );

            if ( angle0Delta > hitAngle && angle1Delta > hitAngle )
            {
                return false;
            }

            // The tangent direction closer to the target wins; when both differences are equal,
            // the second tangent point is used.
            double newLineAngle = ( angle0Delta < angle1Delta ) ? angle0 : angle1;
            Point tangentPoint = ( angle0Delta < angle1Delta ) ? new Point( pt0X, pt0Y ) : new Point( pt1X, pt1Y );

            // Check if the tangent point laying on the line
            double length = GeometryTools.distance( otherPoint.X, otherPoint.Y,
                snapX, snapY );
            // The endpoint is placed along the tangent at the target's distance; if that segment
            // does not reach the tangent point, the snap is rejected.
            double tangentLineX = otherPoint.X + length * Math.Cos( newLineAngle );
            double tangentLineY = otherPoint.Y + length * Math.Sin( newLineAngle );
            if ( !GeometryTools.isPointInsideSegment( tangentPoint.X, tangentPoint.Y,
                otherPoint.X, otherPoint.Y, tangentLineX, tangentLineY ) )
            {
                return false;
            }
            // The lines handler is told the relation is tangent, and the previous temporary
            // constraint is replaced.
            mLinesConnectionHandler.setIsPerpendicular( false );
            mLinesConnectionHandler.setIsParallel( false );
            mLinesConnectionHandler.setIsTangent( true );

            // Cleanup old temp connections
            if ( mTempLinesConnection != null )
            {
                mTempLinesConnection.Disconnect();
                mTempLinesConnection = null;
            }

            // Connect the tangent connection
            mTempLinesConnection = new TangentLineConnection();
            ((mTempLinesConnection as TangentLineConnection)).setFromStartPoint( mPoint == aLine.End );
            // setFromStartPoint receives true when the End is dragged, that is when Start is the
            // fixed endpoint; the disabled connection holds the line and then the circle, and the
            // circle becomes the master for updateConnections.
            mTempLinesConnection.Enabled = false;
            mTempLinesConnection.AddObject( aLine );
            mTempLinesConnection.AddObject( aCircle );
            mSnappedMasterLine = aCircle;

            aPoint.X = tangentLineX;
            aPoint.Y = tangentLineY;

            return true;
        }

        /// <summary>
        /// Second-round circle snap: if the touch hits the circle, the endpoint moves to an
        /// intersection of the owner line with it. With two intersections the one nearer the touch
        /// in logical coordinates wins, with ties going to the second; with one it is used
        /// directly; with none there is no snap.
        /// </summary>
        protected bool snapFixedLinePointToCircle( LineGraphObject aLine, 
            CircleGraphObject aCircle, Point aPoint, double adNewX, double adNewY )
        {
            // hit the circle
            Point pt = new Point( 0, 0 );
            // pt is passed to hitTestCircle and later overwritten with the logical touch position.
            if ( !hitTestCircle( aCircle.Center, aCircle.Radius, adNewX, adNewY, pt ) )
            {
                return false;
            }

            // check the line intersects with the circle
            List<Point> intersections = GeometryTools.getIntersections( aLine, aCircle, false );
            if ( intersections != null && intersections.Count > 0 )
            {
                Point curPoint = null;
                if ( intersections.Count > 1 )
                {
                    // Pick the intersection nearest to the snap point
                    pt.X = Converter.ScreenXToLogical( adNewX );
                    pt.Y = Converter.ScreenYToLogical( adNewY );

                    double length0 = GeometryTools.distance( pt.X, pt.Y, intersections[0].X, intersections[0].Y );
                    double length1 = GeometryTools.distance( pt.X, pt.Y, intersections[1].X, intersections[1].Y );
                    if ( length0 < length1 )
                    {
                        curPoint = intersections[0];
                    }
                    else
                    {
                        curPoint = intersections[1];
                    }
                }
                else
                {
                    curPoint = intersections[0];
                }


                aPoint.X = curPoint.X;
                aPoint.Y = curPoint.Y;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Breaks the connections in which aObj is dependent, as part of the current undo command.
        /// </summary>
        protected void breakConnectionsAsDependent( GraphObject aObj )
        {
            breakDependentObjectConnections( aObj, mCommand );
        }

        protected int getSnapRound()
        {
            return miSnapRound;
        }

        /// <summary>
        /// Intersections that involve the dragged point's own line are not offered, and none are
        /// offered without a dragged point.
        /// </summary>
        protected override bool canSnapToIntersection( ObjectsIntersection aObj )
        {
            return getPoint() != null && !aObj.HasObject( getPoint().Owner );
        }

        /// <summary>
        /// Wraps base object snapping: when the base snaps onto an object whose top owner is
        /// already driven by the dragged point's owner through connections, the snap is undone,
        /// restoring both the previously snapped object and aPoint's earlier position.
        /// </summary>
        protected override bool snapToObject( GraphObject obj, Point aPoint, double adNewX, double adNewY )
        {
            // Saved before the base call, which may move aPoint.
            double snapX = aPoint != null ? aPoint.X : 0;
            double snapY = aPoint != null ? aPoint.Y : 0;
            GraphObject prevSnap = getSnappedObject();

            bool snapped = base.snapToObject( obj, aPoint, adNewX, adNewY );

            if ( getPoint() != null && getPoint().Owner != null && 
                snapped && isConnectedAsMaster( obj.TopOwner, getPoint().Owner ) )
            {
                snapped = false;
                setSnappedObject(prevSnap);
                if ( aPoint != null )
                {
                    aPoint.X = snapX;
                    aPoint.Y = snapY;
                }
            }

            return snapped;
        }

        /// <summary>
        /// Follows connections from aObjDep to see whether aObjMaster is one of its masters,
        /// directly or through masters of masters. Recursion stops beyond depth 3, so at most four
        /// levels are searched; objects under the same top owner, or objects without connections,
        /// never count.
        /// </summary>
        private bool isConnectedAsMaster( GraphObject aObjDep, GraphObject aObjMaster, int aiDepth )
        {
            if (aiDepth > 3)
                return false;

            if ( aObjDep.TopOwner == aObjMaster.TopOwner )
                return false;

            if ( aObjDep.Connections.Count == 0 || aObjMaster.Connections.Count == 0 )
                return false;

            if ( aObjDep.Connections != null )
            {
                foreach ( GraphObjectConnection lConnection in aObjDep.Connections )
                {
                    // aObjDep counts as dependent in a connection either as a dependent object or
                    // as a dependent owner.
                    var dependentConnection = lConnection.IsDependentObject( aObjDep ) || lConnection.IsDependentOwner( aObjDep );
                    
                    // check if it's directly master
                    if ( dependentConnection && lConnection.IsMasterObject( aObjMaster ) )
                    {
                        return true;
                    }

                    // check if it's master as child
                    if ( lConnection.IsMasterObject( aObjDep ) && lConnection.IsDependentObject( aObjMaster ) )
                    {
                        // Finding aObjMaster as a dependent of aObjDep ends the whole search with
                        // false, even if later connections would have matched.
                        return false;
                    }

                    // recursively check connections
                    if ( dependentConnection && lConnection.Objects != null )
                    {
                        // Other master objects of a connection in which aObjDep depends are
                        // searched one level deeper, skipping both inputs.
                        foreach ( GraphObject lObj in lConnection.Objects )
                        {
                            if ( lObj != aObjDep &&
                                lObj != aObjMaster &&
                                lConnection.IsMasterObject( lObj ) &&
                                isConnectedAsMaster( lObj, aObjMaster, aiDepth + 1 ) )
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Starts the search at depth 0.
        /// </summary>
        private bool isConnectedAsMaster( GraphObject aObjDep, GraphObject aObjMaster )
        {
            return isConnectedAsMaster( aObjDep, aObjMaster, 0 );
        }

        /// <summary>
        /// True when aPoint is the dependent side of any vertex-to-vertex connection; a null
        /// connection list counts as none.
        /// </summary>
        private bool isConnectedToVertex( PointGraphObject aPoint )
        {
            if ( aPoint.Connections != null )
            {
                foreach ( GraphObjectConnection lConn in aPoint.Connections )
                {
                    if ( lConn.Type == GraphObjectConnectionType.Vertex2Vertex &&
                        lConn.IsDependentObject( aPoint ) )
                    {
                        return true;
                    }
                }
            }

            return false;
        }
        #endregion
    }
}
