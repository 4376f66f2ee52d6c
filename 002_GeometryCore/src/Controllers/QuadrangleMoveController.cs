/*
 * Drags quadrangle vertices while keeping the shape of the kind. Rectangles, parallelograms and
 * rhombi route vertex drags through a vertex-move helper for their kind, chosen when dragging
 * starts. Squares are corrected after each free move by recomputing the two vertices that follow
 * the moved one. Only the Default kind gets persistent snapping. The helpers are created in
 * Activate, so Activate must run before any drag.
 */
using System;
using Geometry.Core.Controllers.Tools;
using Geometry.Core.Model;
using Geometry.Core.Calc;

namespace Geometry.Core.Controllers
{
	public class QuadrangleMoveController : PolygonMoveController
	{
		/// <summary>
		/// One helper per kind, reused across drags; mCurrentHelper is the one picked for the
		/// current drag, or null.
		/// </summary>
		private RectangleVertexMoveHelper      mRectangleHelper;
		private ParallelogramVertexMoveHelper  mParallelogramHelper;
		private RhombusVertexMoveHelper	       mRhombusHelper;
		private PolygonVertexMoveHelper        mCurrentHelper;
		
		public QuadrangleMoveController() : base (GraphObjectType.Polygon)
		{
			mType = GraphObjectType.Quadrangle;
		}

		public override void Activate()
		{
			base.Activate ();
			
			mRectangleHelper = new RectangleVertexMoveHelper(Converter, this);
			mParallelogramHelper = new ParallelogramVertexMoveHelper(Converter, this);
			mRhombusHelper = new RhombusVertexMoveHelper(Converter, this);
		}

		protected QuadrangleGraphObject getQpolygon()
		{
			return Object() as QuadrangleGraphObject;
		}
		
		protected override void dragTo (double adScreenX, double adScreenY, double adLogicalX, double adLogicalY)
		{
			base.dragTo (adScreenX, adScreenY, adLogicalX, adLogicalY);
			
			// Without a helper the point moved freely, so the square rule is applied and the
			// changes are committed here.
			if (mCurrentHelper == null)
			{
				onPointMoved (getPoint ());
			}
		}

		protected override void dragPointTo (double adLogicalX, double adLogicalY)
		{
			if (mCurrentHelper != null)
			{
				// The helper is given the point's start position plus the logical drag offset. For
				// example, start (2,3) and a drag from (10,10) to (12,9) ask for (4,2).
				// mbPointChanged records whether the helper actually moved the point.
				double originalX = getPoint().X;
				double originalY = getPoint().Y;
				mCurrentHelper.dragTo (mdOriginalX + adLogicalX - getDragStartXLogical(), mdOriginalY + adLogicalY - getDragStartYLogical());
				mbPointChanged = (originalX != getPoint().X || originalY != getPoint().Y);
			}
			else
			{
				base.dragPointTo (adLogicalX, adLogicalY);
			}
		}

		protected override void startDraggingObject (GraphObject aObject, Common.Core.CommonTouchSequence aEvent)
		{
			base.startDraggingObject (aObject, aEvent);
			
			mCurrentHelper = getPointMoveHandler(aEvent);
			if (mCurrentHelper != null)
			{
				// The hit distance is converted from screen to logical units for the helper.
				mCurrentHelper.startDragging (getPoint(), SnapToGrid, Converter.ScreenDistanceToLogical(getHitDistance()));
			}
		}
		
		protected override void stopDragging (Common.Core.CommonTouchSequence aEvent)
		{
			base.stopDragging (aEvent);
			
			if (mCurrentHelper != null)
			{
				mCurrentHelper.stopDragging ();
			}
		}

		virtual protected PolygonVertexMoveHelper getPointMoveHandler (Common.Core.CommonTouchSequence aEvent)
		{
			// Returns null with no point or polygon under drag, and also for the Square and
			// Default kinds.
			if (getPoint () == null || getPolygon () == null)
			{
				return null;
			}
			
			PolygonVertexMoveHelper handler = null;
			
			if (getQpolygon().Kind == QuadrangleType.Rectangle)
			{
				mRectangleHelper.setVertex (getPoint());
				handler = mRectangleHelper;
			}
			else if (getQpolygon().Kind == QuadrangleType.Parallelogram)
			{
				mParallelogramHelper.setVertex (getPoint());
				handler = mParallelogramHelper;
			}
			else if (getQpolygon().Kind == QuadrangleType.Rhombus)
			{
				mRhombusHelper.setVertex (getPoint());
				handler = mRhombusHelper;
			}
			
			return handler;
		}

		override protected bool isPersistentSnappingEnabled (PointGraphObject aPoint)
		{
			return (Object() != null) && ((Object() as QuadrangleGraphObject).Kind == QuadrangleType.Default);
		}

		protected void onPointMoved (PointGraphObject aPoint)
		{
			if (aPoint != null)
			{
				int idx = getQpolygon().Vertices.IndexOf(aPoint as VertexGraphObject);
				
				// Squares are corrected here; every other kind is only committed.
				if (getQpolygon().Kind == QuadrangleType.Square)
				{
					inforceSquare(idx);
				}
				
				getQpolygon().CommitChanges();
			}
		}

		/// <summary>
		/// Keeps the edge from the previous vertex to the moving vertex, then steps forward twice.
		/// Each step turns the angle by -pi/2 and places the next vertex at the same distance. For
		/// example, moving (1,0) with angle 0 and distance 1 places the next vertices at (1,-1) and
		/// (0,-1).
		/// </summary>
		private void inforceSquare (int aiMovingIdx)
		{
			int firstPointIdx = previousPoint (aiMovingIdx);
			PointGraphObject first = getPolygon().Vertices[firstPointIdx];
			
			PointGraphObject moving = getPolygon().Vertices[aiMovingIdx];
			double distance = GeometryTools.pointDistance(first, moving);
			
			double angle = GeometryTools.calcSegmentAngle (first.X, first.Y, moving.X, moving.Y);
			
			PointGraphObject prevPoint = moving;
			int idx = aiMovingIdx;
			for (int i = 0; i < 2; i++)
			{
				idx = nextPoint (idx);
				angle -= Math.PI / 2;
				
				PointGraphObject nextVertex = getPolygon().Vertices[idx];
				nextVertex.X = prevPoint.X + Math.Cos (angle) * distance;
				nextVertex.Y = prevPoint.Y + Math.Sin (angle) * distance;
				nextVertex.CommitChanges();
				
				prevPoint = nextVertex;
			}
		}

		private void inforceRectangle (int aiMovingIdx)
		{
		}
		
		private void inforceRhombus (int aiMovingIdx)
		{
		}
		
		/// <summary>
		/// Keeps the previous and moving vertices and takes the angle at the previous vertex
		/// between its two sides. The next vertex is placed at the length of the side before it,
		/// and the one after that at the original edge length, turning by the supplementary angles.
		/// </summary>
		private void inforceParalellogram (int aiMovingIdx)
		{
			int firstPointIdx = previousPoint (aiMovingIdx);
			PointGraphObject first = getPolygon().Vertices[firstPointIdx];
			
			PointGraphObject moving = getPolygon().Vertices[aiMovingIdx];
			double distance = GeometryTools.pointDistance(first, moving);
			
			LineGraphObject originalSideLine = getPolygon().Sides[firstPointIdx];
			LineGraphObject newSideLine = getPolygon().Sides[previousPoint(firstPointIdx)];
			double newDistance = GeometryTools.pointDistance(newSideLine.Start, newSideLine.End);
			
			double originalAngle = GeometryTools.calcSideAngle(first, newSideLine, originalSideLine);
			double otherAngle = Math.PI - originalAngle;
			
			PointGraphObject newPoint = null;
			double angle = GeometryTools.calcSegmentAngle(moving.X, moving.Y, first.X, first.Y);
			PointGraphObject prevPoint = moving;
			int idx = aiMovingIdx;
			for (int i = 0; i < 2; i++)
			{
				idx = nextPoint (idx);
				
				if (i == 0)
				{
					angle += otherAngle;
				}
				else
				{
					angle = angle + originalAngle - Math.PI;
				}
				
				double actualDistance = (i == 0) ? newDistance : distance;
				
				newPoint = getPolygon().Vertices[idx];
				newPoint.X = prevPoint.X + Math.Cos (angle) * actualDistance;
				newPoint.Y = prevPoint.Y + Math.Sin (angle) * actualDistance;
				newPoint.CommitChanges();
				
				prevPoint = newPoint;
			}
		}

		/// <summary>
		/// Wraps indices around the polygon; with 4 vertices, the next of 3 is 0, and the previous
		/// of 0 is 3.
		/// </summary>
		private int nextPoint (int idx)
		{
			return (idx == getPolygon().VertexCount - 1) ? 0 : idx + 1;
		}
		
		private int previousPoint (int idx)
		{
			return (idx == 0) ? getPolygon().VertexCount - 1 : idx - 1;
		}
	}
}
