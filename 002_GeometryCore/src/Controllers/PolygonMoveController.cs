/*
 * Adapts shape dragging to polygons: the draggable points are the vertices, and hits are tested
 * against visible sides only. The side nearest the touch is kept in _snappedSide, so that only its
 * end points may snap while the whole shape is dragged. In creation mode each prepared vertex
 * receives a free label name.
 */
using System.Collections.Generic;
using Geometry.Core.Model;
using Geometry.Core.Calc;

namespace Geometry.Core.Controllers
{
	public class PolygonMoveController : ShapeMoveController
	{
		/// <summary>
		/// Side hit closest by the last hitTestShape; reset at each hit test and at
		/// finalizeDragging.
		/// </summary>
		private LineGraphObject _snappedSide;
		
		public PolygonMoveController(GraphObjectType graphType = GraphObjectType.Polygon)
		{
			mType = graphType;
		}
		
		protected override List<PointGraphObject> getPoints(GraphObject aObject)
		{
			PolygonGraphObject poly = aObject as PolygonGraphObject;
			
			List<PointGraphObject> list = new List<PointGraphObject>();
			
			foreach (PointGraphObject point in poly.Vertices)
			{
				list.Add(point);
			}
			
			return list;
		}

		protected override bool canSnapPointWhileDraggingShape(PointGraphObject pt)
		{
			if (_snappedSide == null)
				return false;

			// Only the two ends of the snapped side may snap, and only when neither end is
			// connection dependent.
			return (pt == _snappedSide.Start || pt == _snappedSide.End) && 
				!isConnectionDependent (_snappedSide.Start) && !isConnectionDependent (_snappedSide.End);
		}
		
		protected override bool hitTestShape(GraphObject aObject, double x, double y, Point aObjectPoint)
		{
			PolygonGraphObject poly = aObject as PolygonGraphObject;
			
			Point p = new Point(0, 0);
			double dist = -1;
			
			_snappedSide = null;
			// Hidden sides are ignored. With aObjectPoint given, every visible side is checked,
			// and the closest hit point is written out; for example, hits at distances 5 and then
			// 2 leave the second. Without aObjectPoint, the first hit returns at once.
			foreach (var side in poly.Sides)
			{
				if (side.Visible)
				{
					if (hitTestGraphLine(side, x, y, p))
					{
						double hitDist = GeometryTools.distance(x, y, p.X, p.Y);
						if (dist < 0 || hitDist < dist)
						{
							_snappedSide = side;
							dist = hitDist;
							if (aObjectPoint != null)
							{
								aObjectPoint.X = p.X;
								aObjectPoint.Y = p.Y;
							}
							else
							{
								//early exit
								return true;
							}
						}
					}
				}
			}

			// dist stays -1 when no side was hit.
			return (dist >= 0);
		}

		public bool hitTestShape(GraphObject aObject, double x, double y)
		{
			return hitTestShape (aObject, x, y, null);
		}
		
		protected override void prepareDraggingObject(GraphObject aObject, PointGraphObject aPoint)
		{
			base.prepareDraggingObject(aObject, aPoint);
			
			prepareDraggingVertex(aObject, aPoint);
		}
		
		protected override void finalizeDragging()
		{
			_snappedSide = null;
			base.finalizeDragging();
		}
		
		protected void prepareDraggingVertex(GraphObject aObject, PointGraphObject aPoint)
		{
			if (getIsCreationModeActive())
			{
				// Takes the single free label name requested.
				List<string> labels = getFreeLabelNames(1, true);
				
				aPoint.Name = labels[0];
			}
		}
		
		protected PolygonGraphObject getPolygon()
		{
			return mObject as PolygonGraphObject;
		}
	}
}
