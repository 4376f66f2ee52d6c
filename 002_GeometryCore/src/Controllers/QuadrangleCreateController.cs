/*
 * Creates quadrangles one vertex per touch, with the kind fixed at construction. Squares finish
 * after two points, and rectangles, rhombi and parallelograms after three. When the deciding point
 * is placed, the remaining vertices are labelled and computed from those already placed.
 * mbInitialized tells the base that the shape is fully determined. Each prepared vertex reveals
 * its sides, which start hidden only for the Default kind.
 */
using System;
using Geometry.Core.Controllers.Tools;
using Geometry.Core.Model;
using Geometry.Core.Calc;

namespace Geometry.Core.Controllers
{
	public class QuadrangleCreateController : QuadrangleMoveController
	{
		private readonly QuadrangleType mKind;
		bool mbInitialized;

		public QuadrangleCreateController(QuadrangleType aKind)
		{
			mKind = aKind;
			
			setIsCreationModeActive(true);
		}
		
		protected override GraphObject createObject()
		{
			QuadrangleGraphObject quad = new QuadrangleGraphObject();
			
			quad.Kind = mKind;
			
			if (mKind == QuadrangleType.Default)
			{
				if (quad.Sides != null)
				{
					foreach (PolygonSideGraphObject side in quad.Sides)
					{
						side.Visible = false;
					}
				}
			}
			
			// Reset for each new object, until the deciding vertex is placed.
			mbInitialized = false;
			
			return quad;
		}
		
		protected override bool getIsShapeInitialized()
		{
			return mbInitialized;
		}

		/// <summary>
		/// Vertex-move helpers are used during creation only when dragging vertex 2 of a rectangle,
		/// parallelogram or rhombus; every other case returns null and falls back to free dragging.
		/// </summary>
		protected override PolygonVertexMoveHelper getPointMoveHandler (Common.Core.CommonTouchSequence aEvent)
		{
			if ((getQpolygon() != null) && 
			    (getQpolygon().Vertices.IndexOf(getPoint() as VertexGraphObject) == 2))
			{
				if ((getQpolygon().Kind == QuadrangleType.Rectangle) ||
				    (getQpolygon().Kind == QuadrangleType.Parallelogram) ||
				    (getQpolygon().Kind == QuadrangleType.Rhombus))
				{
					return base.getPointMoveHandler (aEvent);
				}
			}

			return null;
		}

		protected override bool isCreationComplete(int aiPointsCount)
		{
			if (getQpolygon() == null)
			{
				return false;
			}
			
			// For example, a square is complete once the second point has been counted.
			if (getQpolygon().Kind == QuadrangleType.Square)
			{
				return aiPointsCount == 2;
			}
			else if (getQpolygon().Kind == QuadrangleType.Rectangle ||
			         getQpolygon().Kind == QuadrangleType.Rhombus ||
			         getQpolygon().Kind == QuadrangleType.Parallelogram)
			{
				return aiPointsCount == 3;
			}
			
			// Default quadrangles follow the base rule.
			return base.isCreationComplete(aiPointsCount);
		}
		
		protected override void prepareDraggingObject(GraphObject aObject, PointGraphObject aPoint)
		{
			base.prepareDraggingObject(aObject, aPoint);
			
			int idx = getPolygon().Vertices.IndexOf(aPoint as VertexGraphObject);
			
			// Preparing vertex idx shows side idx, and vertex 3 also shows side 2; vertex 2 shows
			// no side here.
			if (idx != 2)
			{
				getPolygon().Sides[idx].Visible = true;
				if (idx == 3)
				{
					getPolygon().Sides[idx - 1].Visible = true;
				}
			}
			
			// For a square, vertex 1 fixes the shape, so vertices 2 and 3 are labelled now, and
			// onPointMoved below computes their positions.
			if ((getQpolygon().Kind == QuadrangleType.Square) && (idx == 1))
			{
				PointGraphObject p3 = getPolygon().Vertices[2];
				PointGraphObject p4 = getPolygon().Vertices[3];
				
				prepareDraggingVertex(aObject, p3);
				prepareDraggingVertex(aObject, p4);
				
				mbInitialized = true;
			}
			else if ((getQpolygon().Kind == QuadrangleType.Rectangle) && (idx == 2))
			{
				prepareDraggingVertex(aObject, getPolygon().Vertices[3]);
				buildRectangle();
			}
			else if ((getQpolygon().Kind == QuadrangleType.Parallelogram) && (idx == 2))
			{
				prepareDraggingVertex(aObject, getPolygon().Vertices[3]);
				buildParallelogram();
			}
			else if ((getQpolygon().Kind == QuadrangleType.Rhombus) && (idx == 2))
			{
				prepareDraggingVertex(aObject, getPolygon().Vertices[3]);
				buildRhombus();
			}
			
			onPointMoved(aPoint);
			
			aObject.CommitChanges();
		}
		
		void buildRectangle()
		{
			buildParallelogramWithAngle(Math.PI / 2);
		}
		
		void buildRhombus()
		{
			// Passes the length of side 0 to stretchSegment for vertices 1 and 2 before building
			// the shape as a parallelogram.
			double sideLength = GeometryTools.lengthSide(getPolygon().Sides[0]);
			
			GeometryTools.stretchSegment(getPolygon().Vertices[1], getPolygon().Vertices[2], sideLength);
			
			buildParallelogram();
		}
		
		void buildParallelogram()
		{
			// The angle passed is pi minus the angle at vertex 1; for example, 70 degrees at
			// vertex 1 passes 110 degrees.
			double angle = Math.PI - GeometryTools.calcVertexAngle(getPolygon().Vertices[1]);
			
			buildParallelogramWithAngle(angle);
		}
		
		/// <summary>
		/// Keeps vertices 0 and 1 and takes the direction a2 from adjustAngle. It places vertex 2
		/// at side 1's length from vertex 1, and vertex 3 at the same offset from vertex 0. For
		/// example, length 3 and a2 = pi/2 give V2 = V1 + (0,3) and V3 = V0 + (0,3).
		/// </summary>
		void buildParallelogramWithAngle(double adAngle)
		{
			double sideLength = GeometryTools.lengthSide(getPolygon().Sides[1]);
			
			double a1 = GeometryTools.calcSegmentAngle2(getPolygon().Vertices[0], getPolygon().Vertices[1]);
			double a2 = GeometryTools.calcSegmentAngle2(getPolygon().Vertices[1], getPolygon().Vertices[2]);
			
			a2 = GeometryTools.adjustAngle(a1, a2, adAngle);
			
			getPolygon().Vertices[2].X = getPolygon().Vertices[1].X + sideLength * Math.Cos(a2);
			getPolygon().Vertices[2].Y = getPolygon().Vertices[1].Y + sideLength * Math.Sin(a2);
			getPolygon().Vertices[3].X = getPolygon().Vertices[0].X + sideLength * Math.Cos(a2);
			getPolygon().Vertices[3].Y = getPolygon().Vertices[0].Y + sideLength * Math.Sin(a2);
			
			mbInitialized = true;
		}
	}
}
