/*
 * Moves triangles and their vertices while keeping right, isosceles and equilateral shapes. When
 * dragging starts, the orientation is computed and a vertex move helper is chosen by triangle kind
 * and dragged vertex. dragPointTo then sends each target position to that helper, or to the base
 * class when there is none. After each drag step the equilateral rule recomputes one flexible
 * vertex at 60° from vertex 0, on the side given by the orientation sign. The helpers are created
 * in Activate and reconfigured for each drag.
 */
using Common.Core;
using Geometry.Core.Calc;
using Geometry.Core.Controllers.Tools;
using Geometry.Core.Model;
using Geometry.Core.UI.Objects;

using System;

namespace Geometry.Core.Controllers
{
	public class TriangleMoveController : PolygonMoveController
	{
		private PolygonVertexMoveHelper mCurrentHelper;
		private IsoscelesBaseVertexMoveHelper mIsoscelesMoveHelper;
		private PolygonVertexMoveHelper mPointMoveHelper;
		private RightPolygonVertexMoveHelper mRightPoint0MoveHelper;
		/// <summary>
		/// Sign of the angle used by inforceAngle, set to 1 or −1 only by calculateOrientation for
		/// right and equilateral triangles.
		/// </summary>
		private int miOrientation;
		
		public TriangleMoveController()
            : base(GraphObjectType.Polygon)
		{
			mType = GraphObjectType.Triangle;
		}
		
		public override void Activate() {
			base.Activate();
			mPointMoveHelper = new PolygonVertexMoveHelper(Converter, this);
			mRightPoint0MoveHelper = new RightPolygonVertexMoveHelper(Converter, this);
			mIsoscelesMoveHelper = new IsoscelesBaseVertexMoveHelper(Converter, this);
		}
        
        protected override void startDraggingObject(GraphObject aObject, CommonTouchSequence aEvent) {
			base.startDraggingObject(aObject, aEvent);
			if (getPoint() != null) {
				calculateOrientation(getPoint());
			}
			mCurrentHelper = getPointMoveHandler(aEvent);
			if (mCurrentHelper != null) {
				// The helper receives the hit distance converted from screen units to logical
				// units.
				mCurrentHelper.startDragging(getPoint(), SnapToGrid, Converter.ScreenDistanceToLogical(getHitDistance()));
			}
		}

		protected override bool isPersistentSnappingEnabled(PointGraphObject aPoint) {
			// Persistent snapping is only enabled for triangles of the Default kind.
			return Object() != null && (Object() is TriangleGraphObject ? (TriangleGraphObject)Object() : null).Kind == TriangleType.Default;
		}
		
		private void calculateOrientation(PointGraphObject aPoint) {
			if (getTriangle().Kind == TriangleType.Right || getTriangle().Kind == TriangleType.Equilateral) {
				var v1 = getTriangle().Vertices[0];
				PointGraphObject v2;
				if (aPoint == getTriangle().Vertices[2] || aPoint == getTriangle().Vertices[0]) {
					v2	               	= getTriangle().Vertices[1];
				} else {
					v2	               	= getTriangle().Vertices[2];
				}
			
				var lineEquation1 = GeometryTools.lineEquationPoints(v1, aPoint);
				var lineEquation2 = GeometryTools.lineEquationPoints(v1, v2);
				
				var v12Angle = GeometryTools.calcLineSegmentAngle(lineEquation2, v1.X, v1.Y, v2.X, v2.Y);
				var v1MoveAngle = GeometryTools.calcLineSegmentAngle(lineEquation1, v1.X, v1.Y, aPoint.X, aPoint.Y);
				double angle = getTriangle().Kind == TriangleType.Right ? Math.PI / 2 : Math.PI / 3;

				// Orientation is 1 when the vertex 1 direction lies one shape angle beyond the
				// moved point's direction, and −1 for the opposite case. For an equilateral
				// triangle with angles 1.2 and 0.153, 1.2 ≈ 0.153 + 1.047, so the result is 1. The
				// third test handles the wrap past ±π, and any other case falls back to 1 in
				// creation mode and −1 otherwise.
				if (GeometryTools.compareNumbers(v12Angle, v1MoveAngle + angle)) {
					miOrientation = 1;
				} else if (GeometryTools.compareNumbers(v1MoveAngle, v12Angle + angle)) {
					miOrientation = -1;
				} else if (v1MoveAngle > 0 && v12Angle < 0 && GeometryTools.compareNumbers(2 * Math.PI - v1MoveAngle + v12Angle, angle)) {
					miOrientation = 1;
				} else if (getIsCreationModeActive()) {
					miOrientation = 1;
				} else {
					miOrientation = -1;
				}
			}
		}
		
		protected override void prepareDraggingObject(GraphObject aObject, PointGraphObject aPoint) {
			base.prepareDraggingObject(aObject, aPoint);

			// When vertex 1 of an equilateral triangle is prepared, vertex 2 is first put on
			// vertex 1 and rotated 60° about vertex 0, and is then also prepared so it follows the
			// drag.
			if (getTriangle().Kind == TriangleType.Equilateral && getTriangle().Vertices.IndexOf(aPoint as VertexGraphObject) == 1) {
				var v2 = getTriangle().Vertices[1];
				var flexibleVertex = getTriangle().Vertices[2];
				flexibleVertex.X = v2.X;
				flexibleVertex.Y = v2.Y;
				inforceEquilateral(2);
				prepareDraggingVertex(aObject, flexibleVertex);
			}
			
			if (getIsCreationModeActive()) {
				//calculating orientation before snaping the v2 to other vertices
				if (aPoint != null) {
					calculateOrientation(aPoint);
				}
				onPointMoved(aPoint);
			}
		}
		
		protected override void dragTo(double adScreenX, double adScreenY, double adLogicalX, double adLogicalY) {
			base.dragTo(adScreenX, adScreenY, adLogicalX, adLogicalY);
			// The equilateral rule is applied again after every base drag step.
			onPointMoved(getPoint());
		}
		
        protected override void startDragging(CommonTouchSequence aEvent) {
			base.startDragging(aEvent);
		}
        
        protected override void stopDragging(CommonTouchSequence aEvent) {
			base.stopDragging(aEvent);
			if (mCurrentHelper != null) {
				mCurrentHelper.stopDragging();
			}
		}
		
		protected virtual PolygonVertexMoveHelper getPointMoveHandler(CommonTouchSequence aEvent) {
			if (getPoint() == null) {
				return null;
			}
			
			int vertexIdx = 0;
			PolygonVertexMoveHelper pointMoveHelper = null;
			TriangleGraphObject triangle = getTriangle();
			vertexIdx = triangle.Vertices.IndexOf(getPoint() as VertexGraphObject);
			
			if (getTriangle().Kind == TriangleType.Right) {
				// A vertex other than the right-angle one gets the shared helper set to rotate
				// about the right-angle vertex, with a move axis from that vertex through the
				// dragged point. The right-angle vertex uses its own helper.
				if (vertexIdx != getRightAngleVertexIdx()) {
					mPointMoveHelper.clear();
					mPointMoveHelper.setRotation(triangle.Vertices[getRightAngleVertexIdx()], triangle);
					mPointMoveHelper.addMoveAxis(triangle.Vertices[getRightAngleVertexIdx()], getPoint());
					pointMoveHelper = mPointMoveHelper;
				} else {
					pointMoveHelper = mRightPoint0MoveHelper;
				}
			} else if (getTriangle().Kind == TriangleType.Isosceles) {
				PolygonSideGraphObject isoscelesBase = GeometryTools.getIsoscelesBase(getTriangle());
				// The apex moves along the axis through itself and the base midpoint. A base
				// vertex uses the isosceles helper with the base as its axis, rotating about the
				// other base end. With no base found, no helper is set and the base class drags
				// the point.
				if (GeometryTools.isIsoscelesVertex(getTriangle(), vertexIdx)) {
					Point rotationCenter = new Point(isoscelesBase.MidPoint.X, isoscelesBase.MidPoint.Y);
					mPointMoveHelper.clear();
					mPointMoveHelper.addMoveAxisPoints(new Point(getPoint().X, getPoint().Y), rotationCenter);
					pointMoveHelper = mPointMoveHelper;
				} else if (isoscelesBase != null) {
					mIsoscelesMoveHelper.clear();
					mIsoscelesMoveHelper.addMoveAxis(isoscelesBase.Start, isoscelesBase.End);
					mIsoscelesMoveHelper.setRotation(getPoint() == isoscelesBase.Start ? isoscelesBase.End : isoscelesBase.Start, getTriangle());
					pointMoveHelper = mIsoscelesMoveHelper;
				}
			}
			
			return pointMoveHelper;
		}
		
		protected bool belongsTo(PointGraphObject aPoint, LineGraphObject aLine) {
			return aPoint == aLine.Start || aPoint == aLine.End;
		}
		
		protected virtual int getRightAngleVertexIdx() {
			return 0;
		}
		
		protected override void dragPointTo(double adLogicalX, double adLogicalY) {
			if (mCurrentHelper != null) {
				double oldX = getPoint().X;
				double oldY = getPoint().Y;
				// The target is the original position plus the drag offset; original (2,3), start
				// (10,10) and current (12,9) give (4,2).
				mCurrentHelper.dragTo(mdOriginalX + adLogicalX - getDragStartXLogical(),
					mdOriginalY + adLogicalY - getDragStartYLogical());
				// The changed flag comes from comparing coordinates before and after, since the
				// helper may leave the point in place.
				mbPointChanged = oldX != getPoint().X || oldY != getPoint().Y;
			} else {
				base.dragPointTo(adLogicalX, adLogicalY);
			}
		}
		
		private void onPointMoved(PointGraphObject aPoint) {
			// In creation mode only vertex 1 drives vertex 2. Otherwise, moving vertex 0 or 1
			// recomputes vertex 2, and moving vertex 2 recomputes vertex 1. A point that is not a
			// vertex gives −1 and changes nothing.
			int vertexIdx = getTriangle().Vertices.IndexOf(aPoint as VertexGraphObject);
			if (getIsCreationModeActive()) {
	            switch (getTriangle().Kind) {
		            case TriangleType.Equilateral: {
		                if (vertexIdx == 1) {
		                    inforceEquilateral(2);
		                }
		                break;
		            }
	            }
			} else {
				if (aPoint != null) {
		            switch (getTriangle().Kind) {
			            case TriangleType.Equilateral: {
			                if (vertexIdx == 0) {
			                    inforceEquilateral(2);
			                } else if (vertexIdx == 2) {
			                    inforceEquilateral(1);
			                } else if (vertexIdx == 1) {
			                    inforceEquilateral(2);
			                }
			                break;
			            }
		            }
	            }
			}
		}
		
		private void inforceAngle(int aFlexiblePointIdx, double adAngle) {
			var v1 = getTriangle().Vertices[0];
			// The reference vertex is whichever of 1 and 2 is not flexible, and the angle is
			// always measured from vertex 0.
			var v2Idx = aFlexiblePointIdx == 2 ? 1 : 2;
			var v2 = getTriangle().Vertices[v2Idx];
			var flexibleV = getTriangle().Vertices[aFlexiblePointIdx];
			
			var lineEquation1 = GeometryTools.lineEquationPoints(v1, v2);
			// A right triangle keeps the flexible vertex's own distance from vertex 0; otherwise
			// the reference side length is used, so all sides become equal at 60°.
			var distance = getTriangle().Kind == TriangleType.Right ? 
				GeometryTools.pointDistance(v1, flexibleV) :
				GeometryTools.pointDistance(v1, v2);
			var v12Angle = GeometryTools.calcLineSegmentAngle(lineEquation1, v1.X, v1.Y, v2.X, v2.Y);
			var flexibleVAngle = v12Angle + miOrientation * adAngle;
			// For vertex 0 at (0,0), a reference vertex at (2,0), orientation 1 and π/3, the
			// flexible vertex lands at (1, 1.732).
			flexibleV.X = v1.X + Math.Cos(flexibleVAngle) * distance;
			flexibleV.Y = v1.Y + Math.Sin(flexibleVAngle) * distance;
		}
		
		private void inforceEquilateral(int aFlexiblePointIdx) {
			inforceAngle(aFlexiblePointIdx, Math.PI / 3);
			getTriangle().CommitChanges();
		}
		
		protected TriangleGraphObject getTriangle() {
			// Returns null when the current object is not a triangle.
			return Object() is TriangleGraphObject ? (TriangleGraphObject)Object() : null;
		}
	}
}
