namespace Geometry.Core.Controllers
{
	using System;
	using System.Collections.Generic;
	using Common.Core;
	using Geometry.Core.Controllers.Connections;
	using Geometry.Core.Model;
	using Geometry.Core.Model.Connections;
	using Geometry.Core.Painters;

	/**
	 * Controller constructing tangent lines:
	 * In creation mode, works with tangent line (move by touch controller),
	 * but does not support moving of the line itself.
	 */
	public class TangentLineCreateController: TangentLineMoveController
	{
		protected LineGraphObject line;
		Point mTangentPoint = null;
		
		public TangentLineCreateController() {
			setIsCreationModeActive(true);
		}
		public override GraphControllerPriority Priority {
			get { 
				return GraphControllerPriority.High;
			}
		}
		/// <summary>
		/// Reports the line as initialized, so ShapeMoveController does not collapse the end point
		/// onto the start when a point is placed.
		/// </summary>
		protected override bool getIsShapeInitialized() {
			return true;
		}
		
		/**
		 * Activate dragging if one of the ancestor graph objects is target for tangent.
		 */
		protected override bool canStartDragging(CommonTouchSequence aEvent) {
			List<GraphObject> oObjs = new List<GraphObject>();
			List<Point> oPoints = new List<Point>();
			getObjectsAtPoint(aEvent.Touches[0].X, aEvent.Touches[0].Y, oObjs, oPoints);
			mTargetObject = null;

			for(int i = 0; i < oObjs.Count; i++) {
				GraphObject obj = oObjs[i];
				// The top owner is checked so a touch on a part of a supported shape still finds
				// the shape; the first suitable hit wins.
				if(this.canBuildTangentFor(obj.TopOwner)) {
					mTargetObject = obj.TopOwner;
					mTangentPoint = oPoints[i];
					break;
				}
			}
			// Start dragging only if there is a target object for the tangent
			return (mTargetObject != null);
		}
		
		/**
		 * Create graph object of appropriate line type.
		 * Place start point at the tangent point and create connections.
		 * @return Created line.
		 */
		protected override GraphObject createObject() {
			// Started before the connections are made so their creation belongs to the same undo
			// command.
			startUndoRedoCommand();
			this.line = new LineGraphObject();
			List<string> names = getFreeLabelNames(1, true);
			
			line.SubType = "tangent";
			line.Start.Name = names[0];
			line.Start.Label.AxisAngle = 270;
			line.Start.ShowCoordinates = false;
			line.Start.X = mTangentPoint.X;
			line.Start.Y = mTangentPoint.Y;
			line.End.Name = string.Empty;
			line.End.ShowCoordinates = false;
			line.End.Label.AxisAngle = 270;
			line.End.PointStyle = PointStyle.None;
			line.Style = LineStyle.Solid;

			line.IsStartExtended = true;
			line.IsEndExtended = true;
			line.ExtensionStyle = LineStyle.Solid;
			line.ShowLength = false;

			VertexConnectionHandler oHandler = new VertexConnectionHandler();
			// The start point is bound to the target as a vertex connection, then the line gets a
			// fixed tangent connection that recalculates its direction on the target.
			GraphObjectConnection oConn = oHandler.UpdateConnection(line.Start, mTargetObject, mCommand);
			if(oConn != null) { oConn.RecalcMetrics(); }
			
			FixedTangentConnectionHandler oTangHandler = new FixedTangentConnectionHandler();
			oConn = oTangHandler.UpdateConnection(line, mTargetObject, mCommand);
			if(oConn != null) { oConn.Recalc(mTargetObject); }
			
			return line;
		}
		
		/**
		 * Snap to object only if it is circumference, ellipse or parametric curve.
		 */
		protected override bool snapToObject(GraphObject obj, Point aPoint, double adNewX, double adNewY) {
			if(this.canBuildTangentFor(obj)) {
				return base.snapToObject(obj, aPoint, adNewX, adNewY);
			}
			return false;
		}

		/**
		 * Check if graph object's type is supported
		 * @param aObject Graph object to check.
		 * @return true if object is sutable for tangent source.
		 */
		protected bool canBuildTangentFor(GraphObject aObject) {
			switch(aObject.Type) {
			case GraphObjectType.Ellipse:
			case GraphObjectType.PlaneCurve:
			case GraphObjectType.Circle:
				return true;
			default:
				return false;
			}
		}
	}
}
