/*
 * Routes touches on the drawing to graph-object controllers, and provides the shared base for
 * controllers that hit-test, tap, long-tap and drag one kind of object. The manager keeps
 * controllers in three priority lists. On touch-down it asks every controller for a hit distance
 * through HitTouch, lets lower-indexed lists claim the touch first and then hands it to the
 * closest hit. It forwards move, end and cancel to whichever controller accepted until the
 * sequence finishes. The dragging base records the chosen object and hit point in HitTouch, starts
 * dragging at once or after a one-shot timer, and on a completed tap reports either a new
 * intersection of two lines or a selected object; subclasses supply hitTestObject and
 * startDraggingObject and record undo atoms into the current command.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Geometry.Core.Selection;
using Geometry.Core.UI.Objects;
using Geometry.Core.Model;
using Common.Core.UndoRedo;
using Geometry.Core.Calc;
using Geometry.Core.UI;
using Common.Core;
using Geometry.Core.Undo;

namespace Geometry.Core.Controllers
{

    public class GraphObjectDraggingController : BaseDraggingController
    {
        protected const int DEFAULT_OBJECT_DRAG_DELAY = 200;

        protected Model.LabelGraphObject mHitLabel;
        /// <summary>
        /// Object chosen by the latest HitTouch; it is the target of dragging, tap and long-tap
        /// handling, and notifyObjectClicked sets it to null only for the length of one query.
        /// </summary>
        protected GraphObject mObject;
        /// <summary>
        /// Intersection object found under the finger when a tap completes; notifyObjectClicked
        /// uses it in place of mObject and then clears it.
        /// </summary>
        private GraphObject mIntersection;
        /// <summary>
        /// Shared output buffer for hit tests: each test writes its hit point here, so HitTouch
        /// snapshots and restores the winning value, and the tap path overwrites it with an
        /// intersection's point.
        /// </summary>
        private readonly Point mObjectHitPoint = new Point(0, 0);
        /// <summary>
        /// Touch sequence saved while a delayed drag start is pending; the timer path reads it and
        /// clears it once the drag starts.
        /// </summary>
        private CommonTouchSequence mStartDraggingEvent;
        /// <summary>
        /// Non-null only while a delayed drag start is pending, which is how OnTouchMove tells the
        /// waiting state apart.
        /// </summary>
        private INativeTimer mStartDraggingTimer;
        protected GraphObjectType mType;

        /// <summary>
        /// Delay passed to the view's timer before dragging starts; while it stays at its default
        /// of 0, dragging starts at once.
        /// </summary>
        protected int miDragStartDelay;

        public GraphObjectDraggingController(GraphObjectType aType)
        {
            mType = aType;
        }

        #region ITouchController Members

        /// <summary>
        /// A pending delayed drag start is cancelled before the base deactivation, so the timer
        /// cannot start a drag on a controller that is no longer active.
        /// </summary>
        public override void Deactivate()
        {
            cancelDragDelayTimer();

            base.Deactivate();
        }

        /// <summary>
        /// When the base refuses the touch, a pending delayed drag start is cancelled so it cannot
        /// fire for a sequence this controller does not own.
        /// </summary>
        public override bool OnTouchBegin(CommonTouchSequence aEvent)
        {
            Boolean lbResult = base.OnTouchBegin(aEvent);

            if (!lbResult)
                cancelDragDelayTimer();

            return lbResult;
        }

        /// <summary>
        /// Returns the smallest hit distance among hittable objects, or -1 when nothing is hit or
        /// several fingers are down on a single-touch controller. It leaves the winner in mObject
        /// and its hit point in mObjectHitPoint. Locked and invisible entries are skipped, and a
        /// selected object scores 0, so it beats any unselected one.
        /// </summary>
        public override double HitTouch(CommonTouchSequence aEvent)
        {
            if ((aEvent.ActiveTouchCount > 1) && (!IsMultyTouch))
                return -1.0;

            mObject = null;
            double ldResult = -1;
            double ldHitDist = 0;
            GraphObject lObject = null;
            Object lHitInfo = null;
            

            // Entries are scanned from the end of the list; because a candidate replaces the best
            // only when strictly closer, ties go to the entry nearer the end.
            for (int i = Paper.Objects.Count - 1; i >= 0 ; i--)
            {
                GraphObjectLayerEntry entry = Paper.Objects[i];

                if ((entry.get_object().IsLocked) || (!entry.get_object().Visible))
                    continue;

                lObject = null;

                if (this.canHitTestObject(entry.get_object()))
                {
                    if (this.hitTestLayerObject(entry, aEvent.Touches[0].X, aEvent.Touches[0].Y, this.mObjectHitPoint))
                    {
                        lObject = entry.get_object();
                    }
                }

                if (entry.get_object().Dependents != null)
                {
                    // A dependent hit replaces the entry's own hit and any earlier dependent hit,
                    // so the last matching dependent wins.
                    foreach (GraphObject lDependent in entry.get_object().Dependents)
                    {
                        if (this.canHitTestObject(lDependent))
                        {
                            if (this.hitTestObject(lDependent, aEvent.Touches[0].X, aEvent.Touches[0].Y, this.mObjectHitPoint))
                            {
                                lObject = lDependent;
                            }
                        }
                    }
                }

                if (lObject != null)
                {
                    if (lObject.Selected)
                    {
                        ldHitDist = 0;
                    }
                    else
                    {
                        // Example: a touch at (100, 100) hitting a point whose hit point is (104,
                        // 103) gives 5, halved to 2.5 in hitTouchDistance, so a line hit at (101,
                        // 100) with distance 1 still wins.
                        ldHitDist = hitTouchDistance(mObject, lObject, aEvent, mObjectHitPoint);
                    }
                }

                if ((lObject != null) && ((mObject == null) || (ldResult > ldHitDist)))
                {
                    ldResult = ldHitDist;
                    mObject = lObject;
                    // Each later hit test overwrites mObjectHitPoint, so the winner's hit point is
                    // saved now and written back after the loop.
                    lHitInfo = saveHitInfo();
                }
            }

            // Only restored when something was hit; with no hit, mObjectHitPoint keeps whatever
            // the last test wrote.
            if (lHitInfo != null)
                restoreHitInfo(lHitInfo);

            return ldResult;
        }

        protected virtual bool canHitTestObject(GraphObject aObject)
        {
            return (aObject.Type == mType);
        }

        /// <summary>
        /// Works with restoreHitInfo: the object returned here is passed back unchanged, so an
        /// override must change both methods together.
        /// </summary>
        protected virtual Object saveHitInfo()
        {
            return this.mObjectHitPoint.Clone();
        }

        protected virtual void restoreHitInfo(Object aObject)
        {
            // Precondition: aObject must be the Point produced by saveHitInfo.
            Point loPoint = aObject as Point;

            mObjectHitPoint.X = loPoint.X;
            mObjectHitPoint.Y = loPoint.Y;
        }

        /// <summary>
        /// Screen distance from the touch to the reported hit point; point objects get half the
        /// distance, which favours them over other objects hit at a similar distance. aObject, the
        /// current best, is not used here but is available to overrides.
        /// </summary>
        protected virtual double hitTouchDistance(GraphObject aObject, GraphObject aNewObject, CommonTouchSequence aEvent, Point aPoint)
        {
            double ldResult = GeometryTools.distance(aEvent.Touches[0].X, aEvent.Touches[0].Y, aPoint.X, aPoint.Y);

            if (aNewObject as PointGraphObject != null)
                ldResult /= 2;

            return ldResult;
        }

        /// <summary>
        /// Dragging can begin only after HitTouch has chosen an object.
        /// </summary>
        protected override bool canStartDragging(CommonTouchSequence aEvent)
        {
            return mObject != null;
        }


        /// <summary>
        /// Returns the first entry of the given type, scanning from the end, that
        /// hitTestOverlayObject accepts, or null; since that method handles only Intersection
        /// objects, any other type yields null.
        /// </summary>
        protected GraphObject hitTestObjectByType(double x, double y, GraphObjectType aType, Point aHitPoint)
        { 
            for (int i = Paper.Objects.Count-1; i >= 0; i--)
            {
                GraphObjectLayerEntry entry = Paper.Objects[i];

                if ((entry.get_object().Type == aType) && (hitTestOverlayObject(entry.get_object(), x, y, aHitPoint)))
                {
                    return entry.get_object();
                }
            }

            return null;
        }

        protected bool hitTestOverlayObject(GraphObject aObject, double x, double y, Point aPoint)
        {
            switch (aObject.Type)
            {
                case GraphObjectType.Intersection:
                    return hitTestPoint(aObject as IntersectionGraphObject, x, y, aPoint);
            }

            return false;
        }

        #endregion

        /// <summary>
        /// An already selected object, or a zero delay, starts dragging at once; otherwise a
        /// one-shot timer defers startDraggingObject and the touch sequence is kept for it.
        /// </summary>
        protected override void startDragging(CommonTouchSequence aEvent)
        {
            base.startDragging(aEvent);

            

            if (canStartDraggingObject(mObject))
            {
                if ((miDragStartDelay == 0) || ((mObject != null) && (mObject.Selected)))
                    startDraggingObject(mObject, aEvent);
                else
                {
                    mStartDraggingEvent = aEvent;
                    mStartDraggingTimer = Paper.View.CreateTimer(miDragStartDelay);

                    // One-shot, so the tick starts the drag only once.
                    mStartDraggingTimer.AutoReset = false;
                    mStartDraggingTimer.Tick += onDragStartedByTimer;

                    mStartDraggingTimer.Start();
                }
            }
        }

        protected virtual bool canStartDraggingObject(GraphObject aObject)
        {
            return aObject != null;
        }

        /// <summary>
        /// Detaching the handler and clearing the field returns OnTouchMove to normal base
        /// handling; with no timer pending this does nothing.
        /// </summary>
        private void cancelDragDelayTimer()
        {
            if (mStartDraggingTimer != null)
            {
                mStartDraggingTimer.Tick -= onDragStartedByTimer;
                mStartDraggingTimer.Stop();
                mStartDraggingTimer = null;
            }


        }

        /// <summary>
        /// The timer field is cleared first so later moves go through the base, then the actual
        /// start runs on the UI thread through the view.
        /// </summary>
        private void onDragStartedByTimer(object sender, EventArgs e)
        {
            cancelDragDelayTimer();
            Paper.View.InvokeOnUIThread(startDraggingOnTimer);
            
        }

        private void startDraggingOnTimer()
        {
            // The drag starts only if exactly one touch is still active on the saved sequence;
            // otherwise nothing is started.
            if ((mStartDraggingEvent != null) && (mStartDraggingEvent.ActiveTouchCount == 1))
            {
                startDraggingObject(mObject, mStartDraggingEvent);
                mStartDraggingEvent = null;
            }
        }

        /// <summary>
        /// While a delayed start is pending, moves are consumed by returning true. Once
        /// isDraggingStarted reports true before the timer fired, the timer is cancelled, base
        /// dragging is stopped and false is returned, which makes the manager drop this controller
        /// and offer the touch to its fallback.
        /// </summary>
        public override bool OnTouchMove(CommonTouchSequence aEvent)
        {
            if (mStartDraggingTimer != null)
            {
                if (isDraggingStarted(aEvent))
                {
                    cancelDragDelayTimer();
                    base.stopDragging(aEvent);

                    return false;
                }

                return true;
            }
            else
                return base.OnTouchMove(aEvent);
        }

        /// <summary>
        /// On a completed tap, an Intersection object under the finger takes precedence and
        /// supplies the hit point. Then either two crossing lines at the touch are reported as a
        /// new intersection, or the tapped object is reported as selected and the snap target is
        /// cleared.
        /// </summary>
        protected override void stopDragging(CommonTouchSequence aEvent)
        {
            cancelDragDelayTimer();
            base.stopDragging(aEvent);

            if ((mObject != null) && (isTapCompleted(aEvent)))
            {
                Point loHitPoint = new Point(0,0);
                this.mIntersection = this.hitTestObjectByType(aEvent.Touches[0].X, aEvent.Touches[0].Y, GraphObjectType.Intersection, loHitPoint);
                if (this.mIntersection != null)
                {
                    this.mObjectHitPoint.X = loHitPoint.X;
                    this.mObjectHitPoint.Y = loHitPoint.Y;             
                }

                if (!notifyIntersectionClick(aEvent.Touches[0].X, aEvent.Touches[0].Y))
                {
                    notifyObjectClicked();
                    setSnappedObject(null);
                }
            }
        }

        /// <summary>
        /// Reports the intersection found at tap time, or else mObject, as selected, together with
        /// at most one of its parts found at the hit point. In persistent selection mode the
        /// selection is replaced by just this object.
        /// </summary>
        protected virtual void notifyObjectClicked()
        {
            GraphObject lObject = mIntersection != null ? mIntersection : mObject;
            List<GraphObject> loObjectsAtPoint = new List<GraphObject>();
            List<Point> loIntersections = new List<Point>();

            GraphObject lOriginalObject = this.mObject;

            // mObject is null only during the getObjectsAtPoint call and is restored right after,
            // so the query runs without a current object.
            this.mObject = null;
            getObjectsAtPoint(this.mObjectHitPoint.X, this.mObjectHitPoint.Y, loObjectsAtPoint, loIntersections);

            // The current snap target counts as an object at the point too.
            if (mSnappedObject != null)
                loObjectsAtPoint.Add(mSnappedObject);

            this.mObject = lOriginalObject;

            GraphObject lAdditional = null;

            // Only the first part found is kept, and the target itself is never taken as its own
            // part.
            foreach (GraphObject ln in loObjectsAtPoint)
            {
                if ((ln != lObject) && (ln.TopOwner == lObject))
                {
                    lAdditional = ln;
                    break;
                }
            }

            if (!CanSelectPart(lObject, lAdditional))
                lAdditional = null;

            Paper.OnObjectSelected(lObject, this.mObjectHitPoint.X, this.mObjectHitPoint.Y, lAdditional);

            if (GraphSelectionManager.Mode == SelectionMode.Persistent)
            {
                Paper.Selection.clear();
                Paper.Selection.select(lObject);
            }

            // Reset so the next tap starts without a stale intersection.
            mIntersection = null;
        }

        /// <summary>
        /// A circle's RadiusPoint is never reported as the selected part; every other pairing is
        /// allowed.
        /// </summary>
        private bool CanSelectPart(GraphObject owner, GraphObject part)
        {
            if (owner.Type == GraphObjectType.Circle && part == (owner as CircleGraphObject).RadiusPoint)
                return false;

            return true;
        }

        /// <summary>
        /// Returns true only when exactly two lines cross within hit distance of the touch and the
        /// paper has been told of the new intersection. An Intersection object already found at the
        /// tap makes it return false at once, so the tap is handled as an object click.
        /// </summary>
        protected virtual bool notifyIntersectionClick(double adLocalX, double adLocalY)
        {
           if (mIntersection != null)
                return false;

           List<GraphObject> loObjectsAtPoint = new List<GraphObject>();

           Point loIntersection = new Point(0, 0);
           getLinesAtPoint(adLocalX, adLocalY, loObjectsAtPoint, loIntersection);

                if (loObjectsAtPoint.Count == 2)
                {
                    Paper.OnNewIntersection(loIntersection.X, loIntersection.Y, loObjectsAtPoint);
                }

            return loObjectsAtPoint.Count == 2;
        }

        protected override void handleLongTap()
        {
            if (mObject != null)
            {
                Paper.OnObjectLongTap(mObject, mObjectHitPoint.X, mObjectHitPoint.Y);
            }
        }

        /// <summary>
        /// Walks every entry in list order, snapping the touch to each. The first line snapped
        /// becomes the reference; a later line is added only when it meets the reference in exactly
        /// one point whose screen position is within hit distance, and that point goes to
        /// aIntersection in logical coordinates. A snap onto a point or Intersection object empties
        /// the list and stops. Example: lines L1 then L2 crossing at logical (2, 3) near the touch
        /// give [L1, L2], but a point found afterwards clears it to an empty list.
        /// </summary>
        private void getLinesAtPoint(double adLocalX, double adLocalY, List<GraphObject> aObjects, Point aIntersection)
        {
            Point loHitLogicalPoint = new Point(0, 0);

            LineGraphObject loLine = null;
            List<GraphObjectLayerEntry> lNodes = Paper.Objects;
            if (lNodes != null)
            {
                foreach (GraphObjectLayerEntry entry in lNodes)
                    if (snapToObjectBase(entry.get_object(), loHitLogicalPoint, adLocalX, adLocalY) && getSnappedObject() != null)
                    {
                        //Regular line object
                        if ((getSnappedObject() is LineGraphObject || getSnappedObject().Owner is LineGraphObject) && aObjects.Count < 2)
                        {
                                // In this branch obj is always a LineGraphObject: either the
                                // snapped object itself or its line owner.
                                GraphObject obj = getSnappedObject() is LineGraphObject ? getSnappedObject() : getSnappedObject().Owner;
                                if (loLine != null)
                                {
                                    List<Point> points = GeometryTools.getIntersections(obj, loLine);
                                    if (points != null && points.Count == 1)
                                    {
                                        loHitLogicalPoint = points[0].Clone();
                                        // The intersection is converted to screen units only for
                                        // the hit-distance check; aIntersection receives the
                                        // logical values.
                                        loHitLogicalPoint.X = Converter.LogicalXToScreen(loHitLogicalPoint.X);
                                        loHitLogicalPoint.Y = Converter.LogicalYToScreen(loHitLogicalPoint.Y);

                                        if (GeometryTools.distance(loHitLogicalPoint.X, loHitLogicalPoint.Y, adLocalX, adLocalY) <= getHitDistance())
                                        {
                                            aObjects.Add(obj);
                                            aIntersection.X = points[0].X;
                                            aIntersection.Y = points[0].Y;
                                            setSnappedObject(null);
                                        }
                                    }
                                }
                                else
                                {
                                    loLine = obj is LineGraphObject ? (LineGraphObject)obj : null;
                                    aObjects.Add(loLine);
                                }
                        }
                        else
                            if (getSnappedObject().Type == GraphObjectType.Intersection || getSnappedObject() is PointGraphObject)
                            {
                                aObjects.RemoveRange(0, aObjects.Count);
                                return;
                            }

                        // The snap target is reset after each entry so the next entry's check
                        // starts from none.
                        setSnappedObject(null);
                    }
            }

        }

        /// <summary>
        /// Entry-level hook; by default it tests the entry's object, and subclasses may override
        /// either level.
        /// </summary>
        protected virtual bool hitTestLayerObject(GraphObjectLayerEntry aObject, double x, double y, Point aObjectPoint = null)
        {
            return hitTestObject(aObject.get_object(), x, y, aObjectPoint);
        }

        /// <summary>
        /// The base version hits nothing; subclasses decide what counts as a hit and may write the
        /// hit point into aObjectPoint.
        /// </summary>
        protected virtual bool hitTestObject(GraphObject aObject, double x, double y, Point aObjectPoint = null)
        {
            return false;
        }

        protected virtual void startDraggingObject(GraphObject aObject, CommonTouchSequence aEvent)
        {
        }

        /// <summary>
        /// Adds a property-change atom to the command in progress, attributed to aOwnerObject or,
        /// when that is null, to mObject. The early return compares references, so it skips only
        /// identical instances or two nulls; two boxed numbers with equal values are still
        /// recorded. With no command in progress nothing is recorded.
        /// </summary>
        protected virtual void recordUndoRedoChange(Object aTarget, string asProperty, Object aOldValue, Object aNewValue, GraphObject aOwnerObject)
        {
            if (aNewValue == aOldValue)
                return;
            
            if (mCommand != null)
            {
                ChangeGraphPropertyAtom lAtom = new ChangeGraphPropertyAtom(this.Paper, aOwnerObject == null ? this.mObject : aOwnerObject, aTarget, asProperty, aOldValue, aNewValue);

                mCommand.addAtom(lAtom);
            }
        }

        protected void recordUndoRedoChange(Object aTarget, string asProperty, Object aOldValue, Object aNewValue)
        {
            recordUndoRedoChange(aTarget, asProperty, aOldValue, aNewValue, null);
        }
        
        /// <summary>
        /// Precondition: a command is in progress in mCommand; mObject is recorded as added to the
        /// paper.
        /// </summary>
        protected void recordAddObject()
        {
            AddGraphObjectAtom lAtom = new AddGraphObjectAtom(this.Paper, this.mObject);

            mCommand.addAtom(lAtom);
        }

        protected Point getObjectHitPoint()
        {
            return mObjectHitPoint;
        }
        protected List<String> getFreeLabelNames(int aiCount, bool uppercase = true)
        {
            return generateLabels(aiCount, Paper, uppercase);
        }
        /// <summary>
        /// Returns aiCount labels not yet used on the paper, or aiCount empty strings when the
        /// paper does not assign labels. Used names come from points, vertices, line endpoints and
        /// line names, circle centres, polygon vertices and angle points. Candidates then run A to
        /// Z (or a to z), then A1 to Z1, A2 and so on.
        /// </summary>
        public static List<string> generateLabels(int aiCount, GraphPaper paper, bool uppercase = true)
        {
            int i = 0;

            List<String> loResult = new List<string>();

            if (!paper.AssignLabels)
            {
                for (i = 0; i < aiCount; i++)
                    loResult.Add(String.Empty);

                return loResult;
            }

            List<String> loLabels = new List<string>();

            List<GraphObjectLayerEntry> nodes = paper.Objects;
            if (nodes != null)
            {
                foreach (GraphObjectLayerEntry node in nodes)
                {
                    GraphObject go = node.get_object();

                    switch (go.Type)
                    {
                        case GraphObjectType.Point:
                        case GraphObjectType.Vertex:
                            loLabels.Add((go as PointGraphObject).Name);
                            break;
                        case GraphObjectType.Line:
                        case GraphObjectType.Side:
                        case GraphObjectType.PolygonLine:
                        case GraphObjectType.RadiusLine:
                        case GraphObjectType.ChordLine:
                            loLabels.Add((go as LineGraphObject).Start.Name);
                            loLabels.Add((go as LineGraphObject).End.Name);
                            loLabels.Add(go.Name);
                            break;
                        case GraphObjectType.Circle:
                            loLabels.Add((go as CircleGraphObject).Center.Name);
                            break;
                        case GraphObjectType.Polygon:
                        case GraphObjectType.Triangle:
                        case GraphObjectType.Quadrangle:
                        case GraphObjectType.RegularPolygon:
                        case GraphObjectType.Polyline:
                            List<VertexGraphObject> vertices = (go as PolygonGraphObject).Vertices;

                            if (vertices != null)
                            {
                                foreach (VertexGraphObject vertex in vertices)
                                    loLabels.Add(vertex.Name);
                            }

                            break;
                        case GraphObjectType.Angle:
                            loLabels.Add((go as AngleGraphObject).AnglePoint.Name);
                            loLabels.Add((go as AngleGraphObject).HandlePoint1.Name);
                            loLabels.Add((go as AngleGraphObject).HandlePoint2.Name);
                            break;
                    }
                }
            }

            // Example: with A and B used and aiCount 2, the first request tests A, B, then C,
            // which is free. C is added to the used list, so the second request moves on to D,
            // giving [C, D].
            String ls = uppercase ? "A" : "a";
            String lsStart = ls;
            String lsTest = null;
            int liCount = 0;

            for (i = 0; i < aiCount; i++)
            {
                lsTest = ls;

                // Each request first tests the current letter without its numeric suffix, so after
                // a wrap a bare letter that is still free can be returned.
                while (loLabels.IndexOf(lsTest) >= 0)
                {
                    // After Z the letter restarts at A and the suffix counter grows, so the next
                    // candidate is A1.
                    if (ls[0] == (uppercase ? 'Z' : 'z'))
                    {
                        ls = lsStart;
                        liCount++;
                    }
                    else
                    {
                        ls = new String(new Char[] { (Char)(ls[0] + 1) });
                    }

                    lsTest = ls;

                    if (liCount > 0)
                        lsTest += liCount;
                }

                // Adding the new label to the used list keeps the returned labels distinct from
                // each other.
                loLabels.Add(lsTest);

                loResult.Add(lsTest);
            }

            return loResult;            
        }

        /// <summary>
        /// True when any of the object's connections reports it as the dependent side; no
        /// connections gives false.
        /// </summary>
        protected bool isConnectionDependent(GraphObject aObject)
        {
            List<Model.Connections.GraphObjectConnection> loConnections = aObject.Connections;

            if (loConnections != null)
            {
                foreach (Model.Connections.GraphObjectConnection loConnection in loConnections)
                {
                    if (loConnection.IsDependentObject(aObject))
                        return true;
                }
            }

            return false;
        }
    }

    public class GraphTouchControllersManager : ITouchClient
    {
        /// <summary>
        /// Three lists indexed by (int)Priority, so only priorities with values 0 to 2 can be
        /// activated; a lower index is offered touches first in selectTouchController.
        /// </summary>
        private readonly List<IGraphTouchController>[] maControllers;

        /// <summary>
        /// Controller that owns the current touch sequence; null between sequences or after the
        /// owner gives the touch up.
        /// </summary>
        private IGraphTouchController mActiveController;

        private bool mbEnabled = true;
        private IGraphTouchController mFallbackController;

        public GraphTouchControllersManager()
        {
            maControllers = new List<IGraphTouchController>[3];
            maControllers[0] = new List<IGraphTouchController>();
            maControllers[1] = new List<IGraphTouchController>();
            maControllers[2] = new List<IGraphTouchController>();
        }

        #region ITouchClient Members

        /// <summary>
        /// Only touch-down checks Enabled; moves, ends and cancels still reach an active
        /// controller.
        /// </summary>
        public void OnTouchDown(CommonTouchSequence aEvent)
        {
            if (Enabled)
                processTouchDown(aEvent);
        }

        /// <summary>
        /// When the active controller refuses a move it is dropped, and the fallback, if any, gets
        /// OnTouchBegin and then the same move so it can take over mid-sequence.
        /// </summary>
        public void OnTouchMove(CommonTouchSequence aEvent)
        {
            if (mActiveController != null)
            {
                if (!mActiveController.OnTouchMove(aEvent))
                {
                    mActiveController = null;

                    if (FallbackController != null)
                    {
                        if (FallbackController.OnTouchBegin(aEvent))
                        {
                            mActiveController = FallbackController;
                            mActiveController.OnTouchMove(aEvent);
                        }
                    }
                }
            }
        }

        public void OnTouchEnd(CommonTouchSequence aEvent)
        {
            processTouchEnd(aEvent);
        }

        public void OnTouchCancel(CommonTouchSequence aEvent)
        {
            processTouchCancel(aEvent);
        }

        #endregion

        public IGraphTouchController FallbackController
        {
            get { return mFallbackController; }
            set { mFallbackController = value; }
        }

        /// <summary>
        /// The controller is listed under its priority before its own Activate runs.
        /// </summary>
        public void Activate(IGraphTouchController aController)
        {
            maControllers[(int)aController.Priority].Add(aController);

            aController.Activate();
        }

        /// <summary>
        /// Clearing mActiveController stops further events from reaching a controller that has been
        /// removed.
        /// </summary>
        public void Deactivate(IGraphTouchController aController)
        {
            List<IGraphTouchController> lControllers = maControllers[(int)aController.Priority];
            lControllers.Remove(aController);

            aController.Deactivate();

            if (mActiveController == aController)
                mActiveController = null;
        }

        public bool Enabled
        {
            get { return mbEnabled; }
            set { mbEnabled = value; }
        }

        /// <summary>
        /// With no owner, a controller is chosen by hit distance. If the owner refuses a new
        /// touch-down, the lists are scanned in index order and the first controller that accepts
        /// takes over; single-touch controllers are skipped when more than one touch is present.
        /// </summary>
        private void processTouchDown(CommonTouchSequence aEvent)
        {
            if (mActiveController == null)
            {
                selectTouchController(aEvent);
            }
            else
            {
                if (!mActiveController.OnTouchBegin(aEvent))
                {
                    mActiveController = null;

                    for (int j = 0; (j < maControllers.Length) && (mActiveController == null); j++)
                    {
                        List<IGraphTouchController> lControllers = maControllers[j];

                        foreach (IGraphTouchController lController in lControllers)
                        {
                            if ((!lController.IsMultyTouch) && (aEvent.Touches.Length > 1))
                                continue;

                            if (lController.OnTouchBegin(aEvent))
                            {
                                mActiveController = lController;
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Three passes. First, every controller reports a hit distance and the smallest
        /// non-negative one wins, ties going to the first found. Next, controllers in lists with a
        /// lower index than the winner's are offered the touch in order. Last, the winner itself is
        /// offered it. Example: list 0 holds P with no hit, list 1 holds C1 at 3.0 and list 2 holds
        /// C2 at 1.5; C2 wins the first pass, but P and C1 are offered the touch first, and C1
        /// keeps it if it accepts.
        /// </summary>
        protected void selectTouchController(CommonTouchSequence aEvent)
        {
            List<IGraphTouchController> lControllers = null;

            int i = 0;

            double ldMinHit = -1.0;
            double ldHit;
            int liMaxPriority = 0;

            IGraphTouchController loBestFallback = null;

            //find a hit object
            for (i = 0; (i < maControllers.Length) && (mActiveController == null); i++)
            {
                lControllers = maControllers[i];

                foreach (IGraphTouchController lController in lControllers)
                {
                    ldHit = lController.HitTouch(aEvent);

                    if (ldHit >= 0)
                    {
                        if ((ldMinHit < 0) || (ldHit < ldMinHit))
                        {
                            loBestFallback = lController;
                            liMaxPriority = i;
                            ldMinHit = ldHit;
                        }
                    }
                }
            }

            // With no hit, every list takes part in the second pass.
            if (loBestFallback == null)
                liMaxPriority = maControllers.Length;

            // When there is a winner, the other controllers in its own list are never offered the
            // touch.
            for (i = 0; (i < liMaxPriority) && (mActiveController == null); i++)
            {
                // A copy is enumerated, so a controller list changed during OnTouchBegin does not
                // break the loop.
                IGraphTouchController[] loControllers = maControllers[i].ToArray();

                foreach (IGraphTouchController lController in loControllers)
                {
                    if (lController.OnTouchBegin(aEvent))
                    {
                        mActiveController = lController;
                        break;
                    }
                }
            }

            //if the event was not captured by a more important controller, set the best-hit controller active.
            if (mActiveController == null)
            {
                if ((loBestFallback != null) && (loBestFallback.OnTouchBegin(aEvent)))
                    mActiveController = loBestFallback;
            }
        }

        /// <summary>
        /// The owner keeps the sequence only while OnTouchEnd returns true, and in any case is
        /// released once the sequence has finished.
        /// </summary>
        private void processTouchEnd(CommonTouchSequence aEvent)
        {
            if (mActiveController != null)
            {
                if (!mActiveController.OnTouchEnd(aEvent))
                    mActiveController = null;
            }

            checkTouchSequenceCompleted(aEvent);
        }

        /// <summary>
        /// The cancel result is not used; release depends only on the sequence state.
        /// </summary>
        private void processTouchCancel(CommonTouchSequence aEvent)
        {
            if (mActiveController != null)
                mActiveController.OnTouchCancel(aEvent);

            checkTouchSequenceCompleted(aEvent);
        }

        /// <summary>
        /// A sequence is finished when no touches remain or the only one has ended or been
        /// cancelled; the owner is then released.
        /// </summary>
        private void checkTouchSequenceCompleted(CommonTouchSequence e)
        {
            if ((e.Touches.Length == 0) || ((e.Touches.Length == 1) && ((e.Touches[0].Phase == CommonTouchPhase.Ended) || (e.Touches[0].Phase == CommonTouchPhase.Canceled))))
            {
                mActiveController = null;
            }
        }
    }
}
