namespace Geometry.Core.Controllers
{
	using System.Collections.Generic;
	using Common.Core;
	using Geometry.Core.Model;
	using Geometry.Core.Model.Connections;
	using Geometry.Core.Selection;

	/// <summary>
	/// Moves a shape together with every unlocked object connected to it, and builds new shapes
	/// point by point in creation mode. A second finger hands the gesture to a rotation controller
	/// when one exists.
	/// </summary>
	public class ShapeMoveController: PointMoveController {

		private readonly bool mbSupportRotation;

		private List<GraphObject> mConnectedObjects;
		private PointGraphObject mHitPoint;
		private List<PointGraphObject> mPoints = null;
		private List<PointGraphObject> mConnectedPoints = new List<PointGraphObject>();
		private bool mbComplete = true;

		/**
		 * Controller for rotating of graph objects
		 */
		private RotationControllerObject mRotationController = null;

		private List<Point> maOriginalLocation = null;
		private bool mbCreationMode = false;
		int miPointCounter = 0;
		int miTouchCount = 0;

		/// <summary>
		/// The argument sets mbSupportRotation; when it is true, Activate creates a rotation
		/// controller outside creation mode and IsMultyTouch becomes true.
		/// </summary>
		public ShapeMoveController(bool abSupportRotation) : base() { 
			mbSupportRotation = abSupportRotation;
		}

		public ShapeMoveController() : this(true) { 		}

		public virtual void cancelNewShape() {
			if(mObject != null) {
				miPointCounter = 0;
				if(GraphSelectionManager.Mode == SelectionMode.Momentary) {
					this.Paper.Selection.unselect(mObject);
				}
				mObject = null;
			}
		}
		public override bool IsMultyTouch {
			get { 
				return this.mRotationController != null;
			}
		}

		public override void Activate () {
			base.Activate ();

			if(mbSupportRotation == true && getIsCreationModeActive() == false) {
				this.mRotationController = new RotationControllerObject();
			}
			this.Paper.Presets.Change += onDefaultsChange;
		}

		public override void Deactivate () {
			if(Paper != null) {
				this.Paper.Presets.Change -= onDefaultsChange;
			}
			if(this.mRotationController != null) {
				this.mRotationController.Deactivate();
			}
			base.Deactivate ();
			removeIncompleteShape();
			this.mObject = null;
		}
		protected void removeIncompleteShape() {
			if(mbComplete == false && mObject != null) {
				this.Paper.RemoveObject(mObject, null);
				this.cancelNewShape();
			}
		}

		public override GraphControllerOption Options {
			set { 
				base.Options = value;
				if(this.mRotationController != null) {
					this.mRotationController.Options = value;
				}
			}
		}

		public override bool OnTouchBegin(CommonTouchSequence aEvent) {
			bool bProcessed = false;
			// The first finger, or any finger when there is no rotation controller, goes to the
			// normal drag path; the counter rises only when the base accepted the touch.
			if(miTouchCount == 0 || this.mRotationController == null) {
				bProcessed = base.OnTouchBegin (aEvent);
				if(bProcessed) {
					miTouchCount++;
				}
			}
			else if(miTouchCount == 1) {
				hideLoupe();
				cancelLongTap();
				miTouchCount++;
				mRotationController.Paper = this.Paper;
				mRotationController.setRotatingObject(mObject);
				mRotationController.Activate();// Rotation auf neues Object aktivieren bzw. neue Parameter setzen
				bProcessed = mRotationController.OnTouchBegin(aEvent);
			}
			else {
				miTouchCount++;
				bProcessed = true;
			}

			// In creation mode every touch is claimed, even when the base refused it.
			return bProcessed || getIsCreationModeActive();
		}

		public override bool OnTouchMove(CommonTouchSequence aEvent) {
			if(miTouchCount == 1 || this.mRotationController == null) {
				bool bProcessed = base.OnTouchMove (aEvent);
				if(!bProcessed) {
					// A refused move ends the gesture; an unfinished new shape is taken off the
					// paper rather than left half built.
					miTouchCount = 0;
					if(getIsCreationModeActive()) {
						this.removeIncompleteShape();
					}
				}

				return bProcessed;
			}
			else if(miTouchCount == 2) {
				return mRotationController.OnTouchMove(aEvent);
			}

			return getIsCreationModeActive();
		}
		
		public override bool OnTouchEnd(CommonTouchSequence aEvent) {
			// Rotation ends only if the gesture reached two fingers; the counter is reset in every
			// case so the next touch starts as a fresh drag.
			if(miTouchCount >= 2 && this.mRotationController != null) {
				mRotationController.OnTouchEnd(aEvent);
				mRotationController.Deactivate();
			}
			miTouchCount = 0;
			return base.OnTouchEnd (aEvent);
		}
		public override void OnTouchCancel(CommonTouchSequence aEvent) {
			if(miTouchCount == 2 && this.mRotationController != null) {
				mRotationController.OnTouchCancel(aEvent);
				mRotationController.Deactivate();
			}
			miTouchCount = 0;
			base.OnTouchCancel (aEvent);
		}
		
		/// <summary>
		/// Hit state is saved and restored as one unit so a competing hit test does not leave this
		/// controller with another shape's points or rotation center.
		/// </summary>
		protected override object saveHitInfo() {
			HitInfo info = new HitInfo();
			info.BaseHitInfo = base.saveHitInfo();
			info.HitPoint = mHitPoint;
			info.PointList = mPoints;
			if(this.mRotationController != null) {
				info.RotationCenter = mRotationController.getCenter().Clone();
			}
			return info;
		}
		
		protected override void restoreHitInfo(object aObject) {
			HitInfo info = aObject as HitInfo;
			base.restoreHitInfo(info.BaseHitInfo);
			mHitPoint = info.HitPoint;
			mPoints = info.PointList;
			if(this.mRotationController != null) {
				mRotationController.setCenter(info.RotationCenter);
			}
		}
		
		private class HitInfo {
			public object BaseHitInfo;
			public PointGraphObject HitPoint;
			public List<PointGraphObject> PointList;
			public Point RotationCenter;
		}

		protected override double hitTouchDistance(GraphObject aObject, GraphObject aNewObject,  CommonTouchSequence aEvent, Point aPoint) {
			double fDist = base.hitTouchDistance(aObject,aNewObject,aEvent,aPoint);
			if(mHitPoint != null) {
				// Halving the distance makes a hit on a control point rank ahead of a hit on a
				// shape body.
				fDist /= 2;
			}
			return fDist;
		}

		protected override bool hitTestObject(GraphObject aObject, double x, double y, Point aObjectPoint) {
			List<PointGraphObject> oPoints = getPoints(aObject);
			mHitPoint = null;

			if(oPoints != null) {
				foreach(PointGraphObject pt in oPoints) {
					if(hitTestPoint(pt, x, y, aObjectPoint)) {
						// A point that depends on another object through a vertex-to-vertex
						// connection cannot be dragged, so the whole hit fails instead of falling
						// back to the shape.
						if(isConnectionDependent(pt) && !canModifyDependentObject(pt)) {
							return false;
						}

						mHitPoint = pt;
						mPoints = oPoints;
						// setRotatingCenter is also checking for logical coordinates, so this is ok
						if(this.mRotationController != null) {
							this.mRotationController.setCenter(new Point(pt.X, pt.Y));
						}

						return true;
					}
				}
			}

			// Forming and filling have higher priority than fixing (rotation locking), so first check for forming & filling:
			Point oShapePoint = new Point(0, 0);
			if(hitTestShape(aObject, x, y, oShapePoint)) {
				mHitPoint = null;
				mPoints = oPoints;
				if(aObjectPoint != null) {
					aObjectPoint.X = oShapePoint.X;
					aObjectPoint.Y = oShapePoint.Y;
				}

				if(this.mRotationController != null) {
					// The shape hit point comes back in screen coordinates and is converted to
					// logical ones for the rotation center; the point hit above is already
					// logical.
					this.mRotationController.setCenter(new Point(Converter.ScreenXToLogical(oShapePoint.X), Converter.ScreenYToLogical(oShapePoint.Y)));
				}
				return true;
			}

			return false;
		}
		
		
		/**
		 * No long tap during creation mode (single point click).
		 * No long tap when hit point is an existing object's point.
		 */
		protected override bool getIsLongTapEnabled() {
			return getIsCreationModeActive() == false && 
				base.getIsLongTapEnabled() && getPoint() == null;
		}
		
		/**
		 * Start dragging object depends from hit point. The hit point is set before.
		 * Call of this method should be processed not in OnTouchBegin/Move, but after those methods.
		 * Used in creation mode by LineCreateController.
		 */
		protected void forceStartDragging(Geometry.Core.Model.PointGraphObject aPoint, GraphObject aObject) {
			this.mHitPoint = aPoint;
			initializeDragging(aObject);
			// After this call setPoint is executed in OnTouchMove and creation goes on
		}
		
		/**
		 * Check if object can be dragged when its point is connected dependedly.
		 * For example, nested object connection of type Vertex2Vertex.
		 */
		protected bool canModifyDependentObject(Geometry.Core.Model.PointGraphObject aPoint) {
			if(aPoint.Connections != null) {
				foreach(GraphObjectConnection oConn in aPoint.Connections) {
					if(oConn.Type == GraphObjectConnectionType.Vertex2Vertex && oConn.IsDependentObject(aPoint)) {
						return false;
					}
				}
			}
			return true;
		}
		
		/**
		 * Store some information about hit point and hit shape, change hit point when shape is hit.
		 * @param aObject Hit graph object.
		 * @param aPoint Hit point for alredy chosen object, or null.
		 */
		protected virtual void prepareDraggingObject(GraphObject aObject, PointGraphObject aPoint) {
			initializeDragging(aObject);
			this.mHitPoint = aPoint;
		}

		/**
		 * Initialize points, connected objects, object, point etc.
		 * @param aObject Hit graph object.
		 */
		private void initializeDragging(GraphObject aObject) {
			// Connected objects are gathered starting from a list that holds the shape itself, so
			// the recursion skips it; it is then removed. Points of the shape come first in
			// mConnectedPoints, followed by points of connected objects, matching the order of
			// maOriginalLocation.
			mPoints = getPoints(aObject);
			mObject = aObject;
			mConnectedObjects = new List<GraphObject>();
			mConnectedObjects.Add(mObject);
			getConnectedObjects(mObject, mConnectedObjects);
			mConnectedObjects.RemoveAt(0);
			mConnectedPoints = new List<PointGraphObject>();
			if(mPoints != null) {
				foreach(PointGraphObject obj in mPoints) { mConnectedPoints.Add(obj); }
			}
			foreach(GraphObject oConnected in mConnectedObjects) {
				getObjectPointsToMove(oConnected, mConnectedPoints);
			}
		}

		/**
		 * With call of this method shape gets dragging,
		 * only when some of its points hit (mObject != null, mHitPoint != null).
		 * @param aObject Graph object to drag.
		 * @param aEvent Touch sequence.
		 */
		protected override void startDraggingObject(GraphObject aObject, CommonTouchSequence aEvent) {

			initializeDragging(aObject);
			this.Paper.InvalidateObject(aObject);
			// Original positions are recorded index for index with mConnectedPoints; dragTo and
			// the undo record rely on both lists having the same order and length.
			maOriginalLocation = new List<Point>();
			if(mConnectedPoints != null) {
				foreach(PointGraphObject obj in mConnectedPoints) {
					maOriginalLocation.Add(new Point(obj.X, obj.Y)); // Save before drag!
				}
			}

			if(mHitPoint == null) {
				// If there is no hit point, there will be no dragging.
				// This happens only if it was determined by touch as move action 
				// (not possible by mouse).
				// Start new undo/redo command and wait for some object point hit.
				this.beginUndoRedoOperation();
			}
			else {
				base.startDraggingObject(mHitPoint, aEvent);
			}
			// In creation mode the drag origin is reset to the actual finger position so the first
			// move is measured from there.
			if(getIsCreationModeActive() && this.getHitPoint() != null) {
				mdOriginalX = Converter.ScreenXToLogical(aEvent.Touches[0].X);
				mdOriginalY = Converter.ScreenYToLogical(aEvent.Touches[0].Y);
			}
			if(this.getHitPoint() == null) {
				this.Paper.Selection.clear();
			}
			Paper.Selection.select(aObject);
		}

		/**
		 * Override Controlled's method.
		 */
		protected override void recordObjectUndoRedoChange() {
			if(!getIsCreationModeActive() &&	maOriginalLocation != null && mConnectedPoints != null) 
			{
				// Each moved point records its X and Y from start to end position, and the whole
				// move is committed as one undo command.
				for(int i = 0; i < mConnectedPoints.Count; i++) {
					PointGraphObject pt = mConnectedPoints[i];
					Point ptOld = maOriginalLocation[i];
					recordUndoRedoChange(pt, "X", ptOld.X, pt.X);
					recordUndoRedoChange(pt, "Y", ptOld.Y, pt.Y);
				}
				commitUndoRedoCommand();
			}
			else {
				// In creation mode, or when nothing was recorded, only the connections of the hit
				// point, or else of the snapped vertex, are refreshed.
				updateConnections(getHitPoint());
			}
		}

		protected override void updateConnections(PointGraphObject aPoint) {
			if(aPoint != null) {
				base.updateConnections(aPoint);
			} else {
				base.updateConnections(_snappedVertex);
			}
		}

		/**
		 * Override Controlled's method.
		 */
		protected override void finalizeDragging() {
			base.finalizeDragging();
			if(mObject != null) {
				if(GraphSelectionManager.Mode == SelectionMode.Momentary) {
					this.Paper.Selection.unselect(mObject);
				}
				this.Paper.InvalidateObject(mObject);
			}
			_snappedVertex = null;
		}

		protected virtual bool canSnapPointWhileDraggingShape(PointGraphObject pt) { return false; }

		PointGraphObject _snappedVertex = null;
		/// <summary>
		/// Switched off only around the vertex snap inside dragTo, so a whole-shape move snaps to
		/// objects but not to line angles.
		/// </summary>
		bool _angleSnapEnabled = true;

		protected override bool snapLineAngle(LineGraphObject aObject, Point aPoint, double adNewX, double adNewY) {
			return _angleSnapEnabled ? base.snapLineAngle(aObject, aPoint, adNewX, adNewY) : false;
		}

		protected override void dragTo(double adScreenX, double adScreenY, double adLogicalX, double adLogicalY) {
			int i;
			PointGraphObject pt = null;
			bool bShapeMoved = false;
			if(this.mHitPoint == null) {
				// Whole-shape move: all connected points shift by one offset from their saved
				// start. Example: start at (2,3), finger delta (1.5,-0.5), so every point moves by
				// that amount, e.g. (4,1) becomes (5.5,0.5).
				if(Object() == null || !Object().IsServingObject) { // single point is not moved
					double dx = adLogicalX - getDragStartXLogical();
					double dy = adLogicalY - getDragStartYLogical();
					double snapX = double.NaN, snapY = double.NaN;
					PointGraphObject snapPoint_ = null;
					_snappedVertex = null;

					for(i = 0; i < mConnectedPoints.Count; i++) {
						pt = mConnectedPoints[i];
						// Only the shape's own vertices may snap; points of connected objects
						// follow the offset.
						if(pt.Owner != Object()) { continue; }

						if(canSnapPointWhileDraggingShape(pt)) {
							Point origPoint = maOriginalLocation[i];
							setPoint(pt);
							mSnappedObject = null;
							Point snapped = new Point(pt.X, pt.Y);
							_angleSnapEnabled = false;
							// The vertex is snapped as if it were the dragged point; a hit on an
							// object overrides the offset for all points and ends the search.
							snapPoint(snapped, origPoint.X + dx, origPoint.Y + dy);
							_angleSnapEnabled = true;
							setPoint(null);
							if(mSnappedObject != null) {
								dx = snapped.X - origPoint.X;
								dy = snapped.Y - origPoint.Y;
								snapPoint_ = pt;
								_snappedVertex = snapPoint_;
								break;
							} else {
								// Without an object snap, the grid-snapped offset of the last
								// candidate vertex is kept, so the grid aligns a vertex rather
								// than the raw delta.
								snapX = snapped.X - origPoint.X;
								snapY = snapped.Y - origPoint.Y;
							}
						}
					}

					if(SnapToGrid && snapPoint_ == null) {
						if(double.IsNaN(snapX) || double.IsNaN(snapY)) {
							dx = this.snapCoordinate(dx, true);
							dy = this.snapCoordinate(dy, false);
						} else {
							dx = snapX;
							dy = snapY;
						}
					}

					for(i = 0; i < mConnectedPoints.Count; i++) {
						pt = mConnectedPoints[i];
						Point oOrigPoint = maOriginalLocation[i];
						pt.X = oOrigPoint.X + dx;
						pt.Y = oOrigPoint.Y + dy;
					}

					if(mConnectedObjects != null) {
						foreach(GraphObject oConnected in mConnectedObjects) {
							oConnected.CommitChanges();
						}
					}
					this.Paper.Selection.invalidateSelection();

					bShapeMoved = true;
				}
			}
			if(!bShapeMoved) {
				base.dragTo(adScreenX, adScreenY, adLogicalX, adLogicalY);
			}
			
			// While a new shape is built, points not yet placed follow the current point so they
			// do not stay at a stale position.
			if(getIsCreationModeActive() == true && this.getIsShapeInitialized() == false && miPointCounter < mPoints.Count) {
				// In creation mode all points of the base class are the same if setPoint() was not called
				// For this they have to be set to the same coordinates as the current point
				PointGraphObject oPT = mPoints[miPointCounter];
				for(i = miPointCounter + 1; i < mPoints.Count; i++) {
					mPoints[i].X = oPT.X;
					mPoints[i].Y = oPT.Y;
				}
			}

			Object().CommitChanges();
			this.Paper.InvalidateObject(Object());
		}

		/**
		 * Test if object's shape (form, fill) is hit.
		 * @param aObject Graph object to test.
		 * @param x, y Coordinates of hit point.
		 * @param aObjectPoint Object point, where the hit was.
		 */
		protected virtual bool hitTestShape(GraphObject aObject, double x, double y, Point aObjectPoint) {
			return false;
		}

		/**
		 * Get all dragging control points of the object.
		 * Should be overriden in descendants.
		 */
		protected virtual List<PointGraphObject> getPoints(GraphObject aObject) {
			return null;
		}

		/**
		 * Get current mode.
		 */
		protected bool getIsCreationModeActive() {
			return mbCreationMode;
		}

		protected virtual bool getIsShapeInitialized() {
			return false;
		}

		protected void setIsCreationModeActive(bool abValue) {
			mbCreationMode = abValue;
			if(abValue == true) {
				// Creation mode drops rotation and the drag delay so the first touch starts
				// placing a point at once.
				mRotationController = null;
				this.miDragStartDelay = 0;
			}
		}

		public override GraphControllerPriority Priority {
			get {
				return getIsCreationModeActive() ? GraphControllerPriority.High : base.Priority;
			}
		}

		protected override bool canStartDragging(CommonTouchSequence aEvent) {
			if(getIsCreationModeActive()) { return true; }
			return base.canStartDragging(aEvent);
		}

		/**
		 * Get point counter, used during creation.
		 */
		protected int getPointCounter() {
			return miPointCounter;
		}

		protected virtual GraphObject createObject() { return null; }

		protected GraphObject Object() { return mObject; }

		public override double HitTouch(CommonTouchSequence aEvent) {
			// -1 keeps a creating controller out of normal hit ranking; it claims touches through
			// its Overlaid priority instead.
			return getIsCreationModeActive() ? -1 : base.HitTouch(aEvent);
		}

		protected override void startDragging(CommonTouchSequence aEvent) {
			if(getIsCreationModeActive()) {
				Point pt = new Point(Converter.ScreenXToLogical(aEvent.Touches[0].X),
				               Converter.ScreenYToLogical(aEvent.Touches[0].Y));
				snapPoint(pt, pt.X, pt.Y);
				
				if(mObject == null) {
					miPointCounter = 0;
				}

				// The first point creates the shape, hides its points until completion and adds it
				// to the paper; later points reuse the same object.
				if(miPointCounter == 0) {
					mbComplete = false;
					mObject = createObject();
					if(mObject.Parts != null) {
						foreach(var p in mObject.Parts) {
							if(p is PointGraphObject) {
								(p as PointGraphObject).PointStyle = PointStyle.Empty;
							}
						}
					}
					applyDefaults();
					this.Paper.AddObject(mObject);
				}
				mPoints = getPoints(mObject);
					if(miPointCounter < mPoints.Count) {
						if(getIsShapeInitialized() == false) {
							// When the shape is not initialized, every point from the current one
							// onward starts at the snapped touch, so unplaced points collapse onto
							// it.
							for(int i = miPointCounter; i < mPoints.Count; i++) {
								mPoints[i].X = pt.X;
								mPoints[i].Y = pt.Y;
							}
						}
						prepareDraggingObject(mObject, mPoints[miPointCounter]);
					}
				mObject.CommitChanges();
			}
			base.startDragging(aEvent);
			// Adding the object is recorded once, at the first point, so the whole creation undoes
			// as one step.
			if(getIsCreationModeActive() == true && miPointCounter == 0) {
				// Start change recording
			
				startUndoRedoCommand();
				recordAddObject();
			}
		}
		
		protected override void stopDragging(CommonTouchSequence aEvent) {
			if(getIsCreationModeActive() == true && Object() != null) {
				miPointCounter++;
			}
			base.stopDragging(aEvent);

			if(getIsCreationModeActive()) {
				if(isCreationComplete(miPointCounter)) {
					completeNewObject();
				}
				else if(mPoints != null && miPointCounter >= mPoints.Count && IsPointCounterLimited) {
					miPointCounter = mPoints.Count - 1;
				}
			}
			mHitPoint = null;
		}
		
		protected virtual bool IsPointCounterLimited {
			get { return false; }
		}
		
		/**
		 * Called when final point added, object created.
		 */
		protected virtual void completeNewObject() {
			setFinalPointStyles();
			mbComplete = true;
			this.commitUndoRedoCommand();
			this.miPointCounter = 0;
			if(mObject != null) {
				this.Paper.OnNewObject(mObject);
			}
			OnComplete();
		}

		protected virtual void setFinalPointStyles() {
			foreach(var part in mObject.Parts) {
				if(part is PointGraphObject) {
					(part as PointGraphObject).PointStyle = DefaultPointStyle;
				}
			}
			Paper.InvalidateObject(mObject);
		}

		protected virtual bool isCreationComplete(int aiPointsCount) {
			return mPoints != null && aiPointsCount >= mPoints.Count;
		}
		
		protected override void cancelDragging(CommonTouchSequence aEvent) {
			// Cancel object creation only for point in array located in creation mode
			base.cancelDragging(aEvent);
			// Cancelling removes the shape only if no point has been placed yet; later cancels
			// keep the points already placed.
			if(getIsCreationModeActive() == true && miPointCounter == 0) {
				// Remove the object from the paper
				this.Paper.RemoveObject(mObject, null);
				mObject = null;
			}
			OnComplete();
		}

		protected override void beginUndoRedoOperation() {
			if(getIsCreationModeActive() == false) {
				base.beginUndoRedoOperation();
			}
		}

		protected override bool snapToObject(GraphObject obj, Point aPoint, double adNewX, double adNewY) {
			GraphObject oCurrent = Object();
			// No snapping to the moving shape itself, its parts, its dependents or an object it is
			// already connected to, which would tie the shape to itself.
			if(oCurrent != null && (oCurrent == obj ||
				oCurrent.Dependents.IndexOf(obj) >= 0 || // do not snap to my dependents
				obj.TopOwner == oCurrent || // do not snap to my parts
				oCurrent.Parts.IndexOf(obj) >= 0
				)) { return false; }
			List<GraphObjectConnection> conns = oCurrent == null ? null : oCurrent.Connections;
			if(conns != null) {
				foreach(GraphObjectConnection oConn in conns) {
					if(oConn.Objects.IndexOf(obj) >= 0 && oConn.IsSnappingConnection(obj, oCurrent)) { 
                        return false; // do not snap two objects of same connection
					}
				}
			}
			return base.snapToObject(obj, aPoint, adNewX, adNewY);
		}
		
		protected override void notifyObjectClicked() {
			if(getIsCreationModeActive() == false) {
				base.notifyObjectClicked();
			}
		}
		
		protected override bool notifyIntersectionClick(double adLocalX, double adLocalY) {
			if(getIsCreationModeActive() == false) {
				return base.notifyIntersectionClick(adLocalX, adLocalY);
			}
			else {
				return false;
			}
		}

		protected PointGraphObject getHitPoint() {
			return mHitPoint;
		}

		protected void setHitPoint(PointGraphObject aValue) {
			mHitPoint = aValue;
		}
		void onDefaultsChange(object sender, System.EventArgs aEvent) {
			applyDefaults();
		}

		protected virtual void applyDefaults() {
			if(mObject != null && mObject is StrokedGraphObject && this.getIsCreationModeActive()) {
				(mObject as StrokedGraphObject).Color = DefaultShapeColor;
				(mObject as StrokedGraphObject).Width = DefaultStrokeWidth;
				(mObject as StrokedGraphObject).Style = DefaultStrokeStyle;
				Paper.InvalidateObject(mObject);
			}
		}

		private void getConnectedObjects(GraphObject aObj, List<GraphObject> aList) {
			List<GraphObjectConnection> oConns = aObj.Connections;
			if(oConns != null) {
				foreach(GraphObjectConnection oConn in oConns) {
					List<GraphObject> objs = oConn.Objects;
					if(objs != null) {
						foreach(GraphObject oGO in objs) {
							GraphObject topGO = oGO.TopOwner;
							// Locked objects and those already listed are skipped; the list check
							// also stops the recursion on connection cycles.
							if(topGO.IsLocked == false && topGO != aObj && aList.IndexOf(topGO) < 0) {
								aList.Add(topGO);
								getConnectedObjects(topGO, aList);
							}
						}
					}
				}
			}
		}

		/**
		 * Add points of the graph object to array. All points in this array should be the same.
		 */
		private void getObjectPointsToMove(GraphObject aObj, List<PointGraphObject> aList) {
			switch(aObj.Type) {
			case GraphObjectType.Point: aList.Add(aObj as PointGraphObject); break;
			case GraphObjectType.Angle:
				AngleGraphObject aAngle = aObj as AngleGraphObject;
				aList.Add(aAngle.AnglePoint);
				aList.Add(aAngle.HandlePoint1);
				aList.Add(aAngle.HandlePoint2);
				break;
			case GraphObjectType.Line:
				LineGraphObject aLine = aObj as LineGraphObject;
				aList.Add(aLine.Start);
				aList.Add(aLine.End);
				break;
			case GraphObjectType.Polygon:
			case GraphObjectType.Triangle:
			case GraphObjectType.Quadrangle:
			case GraphObjectType.RegularPolygon:
			case GraphObjectType.Polyline:
				PolygonGraphObject oPoly = aObj as PolygonGraphObject;
				foreach(VertexGraphObject vert in oPoly.Vertices) {
					aList.Add(vert);
				}
				break;
			case GraphObjectType.Arc:
				ArcGraphObject aArc = aObj as ArcGraphObject;
				aList.Add(aArc.Center);
				break;
			case GraphObjectType.Circle:
				CircleGraphObject aCircle = aObj as CircleGraphObject;
				aList.Add(aCircle.Center);
				aList.Add(aCircle.RadiusPoint);
				break;
			case GraphObjectType.Ellipse:
				EllipseGraphObject aEllipse = aObj as EllipseGraphObject;
				aList.Add(aEllipse.Center);
				break;
			}
		}

		/// <summary>
		/// Each equation property is recorded from its original value to the current one, then
		/// committed as one command.
		/// </summary>
		protected void recordEquationChange(Dictionary<string, double> aOriginal, PlaneCurveEquation aNew) {
			foreach(string szProp in aOriginal.Keys) {
				recordUndoRedoChange(aNew, szProp, aOriginal[szProp], ReflectionTools.GetProperty(aNew, szProp), Object());
			}
			commitUndoRedoCommand();
		}
		
	}
}
