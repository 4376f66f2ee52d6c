/*
 * Creates a circle either in the base centre-and-radius way or, in ThreePoints mode, through three
 * placed points. In ThreePoints mode the circle starts hidden, and three hidden helper points are
 * added to the paper the first time points are requested. Each touch or drag moves the current
 * helper point. When getPointCounter reports 2, the centre is solved from two perpendicular
 * bisectors and the circle is shown. Helper points are removed on completion and on cancel, and a
 * circle that never became visible is discarded.
 */
using System;
using System.Collections.Generic;
using Common.Core;
using Geometry.Core.Calc;
using Geometry.Core.Model;

namespace Geometry.Core.Controllers
{
	public class CircleCreateController : CircleMoveController
	{
		public CircleCreateController(CircleBuildMode mode) : base()
		{
			setIsCreationModeActive(true);
			_mode = mode;
		}

		protected override GraphObject createObject()
		{
			var circle = new CircleGraphObject();
			// One free label is fetched for the centre point.
			var names = getFreeLabelNames(1, true);
			circle.Center.Name = names[0];
			if(_mode == CircleBuildMode.ThreePoints)
			{
				// Hidden until three points define it; MovePointTo makes it visible once a centre
				// is found.
				circle.Visible = false;
				circle.ShowCenter = false;
			}
			return circle;
		}
		
		protected override List<PointGraphObject> getPoints(GraphObject aObject)
		{
			if(_mode == CircleBuildMode.ThreePoints)
			{
				// Built once per shape; removePoints sets this back to null, so the next shape
				// gets fresh helper points.
				if(_points == null)
				{
					_points = new List<PointGraphObject>();
					const int PointsCount = 3;
					for(int iPoint = 0; iPoint < PointsCount; ++iPoint)
					{
						var p = new PointGraphObject();
						p.Color = DefaultShapeColor;
						p.Width = DefaultStrokeWidth;
						p.PointStyle = PointStyle.Empty;
						p.Visible = false;
						_points.Add(p);
						Paper.AddObject(p);
					}
				}
				return _points;
			}
			
			return base.getPoints(aObject);
		}
		
		public override void cancelNewShape()
		{
			base.cancelNewShape();
			removePoints();
		}
		
		protected override void completeNewObject()
		{
			// Visible is only set in MovePointTo. If lineIntersection returned null for every
			// placement, the circle stays hidden and is removed instead of completed.
			if(Object().Visible)
			{
				base.completeNewObject();
			}
			else
			{
				removeIncompleteShape();
			}
			
			removePoints();
		}
		
		protected override void startDragging(CommonTouchSequence aEvent)
		{
			base.startDragging(aEvent);
			
			if(_mode == CircleBuildMode.ThreePoints)
			{
				getHitPoint().Selected = true;
				// Places the hit point at the touch immediately, so a tap without dragging still
				// positions it.
				MovePointTo(new Point(Converter.ScreenXToLogical(aEvent.Touches[0].X), Converter.ScreenYToLogical(aEvent.Touches[0].Y)));
				Paper.InvalidateObject(getHitPoint());
			}
		}
		
		protected override void dragPointTo(double adLogicalX, double adLogicalY)
		{
			if(_mode == CircleBuildMode.ThreePoints)
			{
				MovePointTo(new Point(adLogicalX, adLogicalY));
			}
			else
			{
				base.dragPointTo(adLogicalX, adLogicalY);
			}
		}
		
		protected override bool isCreationComplete(int aiPointsCount)
		{
			if(_mode == CircleBuildMode.ThreePoints)
			{
				return aiPointsCount == 3;
			}
			else
			{
				return base.isCreationComplete(aiPointsCount);
			}
		}
		
		private void removePoints()
		{
			if(_points != null)
			{
				foreach(var p in _points)
				{
					Paper.RemoveObject(p, null);
				}
				_points = null;
			}
		}
		
		private void MovePointTo(Point pt)
		{
			var hitPoint = getHitPoint();
			snapPoint(pt, pt.X, pt.Y);
			hitPoint.X = pt.X;
			hitPoint.Y = pt.Y;
			var circle = Object() as CircleGraphObject;
			// Solves using all three helper points at their current positions. Example: (0,0),
			// (2,0), (0,2) give bisectors x = 1 and y = 1, so the centre is (1,1) and the radius
			// is √2.
			if(getPointCounter() == 2)
			{
				var line1 = GeometryTools.perpendicularBisector(_points[0], _points[1]);
				var line2 = GeometryTools.perpendicularBisector(_points[1], _points[2]);
				var ptCenter = GeometryTools.lineIntersection(line1, line2);
				if(ptCenter != null)
				{
					circle.Center.X = ptCenter.X;
					circle.Center.Y = ptCenter.Y;
					// The radius is the distance to the first helper point; the other two lie at
					// the same distance from the bisector intersection.
					circle.Radius = GeometryTools.distance(ptCenter.X, ptCenter.Y, _points[0].X, _points[0].Y);
					circle.Visible = true;
					circle.ShowCenter = true;
					circle.CommitChanges();
				}
			}
		}
		
		private CircleBuildMode _mode;
		/// <summary>
		/// The hidden helper points for ThreePoints mode; null when none exist.
		/// </summary>
		private List<PointGraphObject> _points;
	}
	
}
