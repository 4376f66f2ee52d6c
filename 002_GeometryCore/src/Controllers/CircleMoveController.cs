/*
 * Edits a circle through its centre and radius point. Dragging the centre moves the whole circle,
 * carrying the radius point at the radius and angle captured when the drag began. Snapping the
 * centre near a visible triangle's incenter places it there, sets the radius to the incircle
 * radius and remembers the triangle. When a centre drag ends, that triangle is passed to an
 * IncircleConnectionHandler. Snapping to the circle itself, and snapping the centre to polygon
 * lines, are suppressed. A shape counts as complete with two points, or with one point bound to an
 * incenter.
 */
using System;
using System.Collections.Generic;
using Common.Core;
using Geometry.Core.Calc;
using Geometry.Core.Model;
using Geometry.Core.Model.Connections;
using Geometry.Core.Controllers.Connections;

namespace Geometry.Core.Controllers
{
	public class CircleMoveController : ShapeMoveController
	{
		public CircleMoveController() : base()
		{
			mType = GraphObjectType.Circle;
		}

		protected override List<PointGraphObject> getPoints(GraphObject aObject)
		{
			var circle = aObject as CircleGraphObject;
			List<PointGraphObject> points = new List<PointGraphObject>();
			points.Add(circle.Center);
			points.Add(circle.RadiusPoint);
			return points;
		}
		
		/// <summary>
		/// A centre with ShowCenter off, as during three-point creation, can't be grabbed, so
		/// touches fall through to other points or the outline.
		/// </summary>
		protected override bool hitTestPoint(PointGraphObject aPoint, double adX, double adY, Point aObjectPoint)
		{
            if (aPoint.Owner is CircleGraphObject)
            {
                CircleGraphObject circle = aPoint.Owner as CircleGraphObject;
				if(!circle.ShowCenter && circle.Center == aPoint)
				{
					return false;
				}
            }
            
            return base.hitTestPoint(aPoint, adX, adY, aObjectPoint);
		}

		protected override bool hitTestShape(GraphObject aObject, double x, double y, Point aObjectPoint)
		{
			var circle = aObject as CircleGraphObject;
			return hitTestCircle(circle.Center, circle.Radius, x, y, aObjectPoint);
		}

		public bool hitTestShape(GraphObject aObject, double x, double y)
		{
			return hitTestShape(aObject, x, y, null);
		}
		
		/// <summary>
		/// Clears any incenter binding from an earlier drag, then captures the radius and the
		/// radius point's angle so a centre drag can keep both fixed.
		/// </summary>
		protected override void startDraggingObject(GraphObject aObject, CommonTouchSequence aEvent)
		{
			base.startDraggingObject(aObject, aEvent);
			mIncenterTriangle = null;
			var circle = getTargetCircle();
            if (circle != null && getHitPoint() == circle.Center)
            {
				mdOriginalRadius = circle.Radius;
				mdOriginalAngle = GeometryTools.calcSegmentAngle2(circle.Center, circle.RadiusPoint);
            }
		}
		
		
		protected override void dragTo(double adScreenX, double adScreenY, double adLogicalX, double adLogicalY)
        {
			var circle = getTargetCircle();
            // The translation is done here only while no incenter is bound; snapPoint clears the
            // binding before each snap attempt.
            if (circle != null && getHitPoint() == circle.Center && mIncenterTriangle == null)
            {
                Point snapped = new Point(adLogicalX, adLogicalY);
                snapPoint(snapped, adLogicalX, adLogicalY);
                circle.Center.X = snapped.X;
                circle.Center.Y = snapped.Y;
				
				// Move radius point along
				circle.RadiusPoint.X = snapped.X + mdOriginalRadius * Math.Cos(mdOriginalAngle);
				circle.RadiusPoint.Y = snapped.Y + mdOriginalRadius * Math.Sin(mdOriginalAngle);
				
                circle.CommitChanges();
                Paper.InvalidateObject(circle);
            }
            else
            {
                base.dragTo(adScreenX, adScreenY, adLogicalX, adLogicalY);
            }
        }

        protected override void stopDragging(CommonTouchSequence aEvent)
        {
			var circle = getTargetCircle();
			// Only a centre drag updates the incircle link, passing the bound triangle or null.
			if(circle != null && circle.Center == getHitPoint())
			{
				updateIncenterConnection();
			}
			
			base.stopDragging(aEvent);
        }
		
		private void updateIncenterConnection()
		{
			// Without a current command there is nothing to attach the connection change to, so it
			// is skipped.
			if(mCommand != null)
			{
				mConnectionHandler.UpdateConnection(getTargetCircle(), mIncenterTriangle, mCommand);
			}
		}

        protected override void snapPoint(Point aPoint, double adNewX, double adNewY)
        {
            // Cleared first, so the binding only survives if snapToPolygon re-sets it during this
            // snap.
            mIncenterTriangle = null;
            base.snapPoint(aPoint, adNewX, adNewY);
        }

        protected override bool snapToLine(LineGraphObject aObject, Point aPoint, double adNewX, double adNewY)
        {
            if(aObject is PolygonLineGraphObject)
            {
                // The centre is never snapped onto polygon edges; other points of the circle still
                // may be.
                if(getHitPoint() != null && getTargetCircle() != null && getTargetCircle().Center == getHitPoint())
                {
                    return false;
                }
            }
            
            return base.snapToLine(aObject, aPoint, adNewX, adNewY);
        }
		
        protected override bool snapToCircle(CircleGraphObject aObject, Point aPoint, double adNewX, double adNewY)
        {
			// Stops the circle from snapping to its own outline.
			if(aObject == Object())
			{
				return false;
			}
			
			return base.snapToCircle(aObject, aPoint, adNewX, adNewY);
		}

        protected override bool snapToPolygon(PolygonGraphObject aObject, Point aPoint, double adNewX, double adNewY)
        {
            // Ordinary polygon snapping is tried first; the incenter is considered only if it
            // fails.
            bool bSnapped = base.snapToPolygon(aObject, aPoint, adNewX, adNewY);
            if(bSnapped) return true;
            
            if(aObject.Type == GraphObjectType.Triangle && getHitPoint() != null && aObject.Visible)
            {
                // Avoid snapping to incenter if the selected triangle is attached to this circle
                List<GraphObjectConnection> connections = aObject.Connections;
                if(connections != null)
                {
                    foreach (GraphObjectConnection c in connections)
                    {
                        if(c.Type == GraphObjectConnectionType.Vertex2Circle && c.Objects.IndexOf(getTargetCircle()) >= 0)
                        {
                            return false;
                        }
                    }
                }

                TriangleGraphObject triangle = aObject as TriangleGraphObject;
                Point ptIncenter = triangle.Incenter;
                if(ptIncenter == null)
                {
                    return false; // Incomplete triangle
                }
                
                // The incenter is converted to screen coordinates because adNewX and adNewY are
                // compared in screen units. With a hit distance of 10, any point within 20 screen
                // units snaps.
                Point ptIncenterScreen = new Point(ptIncenter.X, ptIncenter.Y);
                ptIncenterScreen.X = Converter.LogicalXToScreen(ptIncenter.X);
                ptIncenterScreen.Y = Converter.LogicalYToScreen(ptIncenter.Y);
                if(GeometryTools.distance(adNewX, adNewY, ptIncenterScreen.X, ptIncenterScreen.Y) <= getHitDistance() * 2)
                {
                    aPoint.X = ptIncenter.X;
                    aPoint.Y = ptIncenter.Y;
                    mIncenterTriangle = triangle;
                    
					var circle = getTargetCircle();
					if(circle != null)
					{
						// The radius is set directly, so a circle bound to an incenter becomes the
						// triangle's incircle.
						circle.Radius = GeometryTools.calcTriangleIncircleRadius(triangle);
					}
                    return true;
                }
            }
            
            return false;
        }

        protected override bool isCreationComplete(int aiPointsCount)
        {
            // Two points define a normal circle. A single point also completes creation when it is
            // an incenter, because the radius then comes from the triangle.
            return (aiPointsCount == 2 || (aiPointsCount == 1 && mIncenterTriangle != null));
        }
        
        protected override bool getIsShapeInitialized()
        {
            // A circle bound to an incenter already has its radius, so it counts as initialized
            // even though the base check may not.
            return base.getIsShapeInitialized() || mIncenterTriangle != null;
        }
        
        protected override void recordObjectUndoRedoChange()
        {
			base.recordObjectUndoRedoChange();
        }
		
		protected CircleGraphObject getTargetCircle()
		{
			return Object() as CircleGraphObject;
		}
		
		private double mdOriginalRadius;
		private double mdOriginalAngle;
		/// <summary>
		/// The triangle whose incenter the centre last snapped to; null when there is none.
		/// </summary>
		private TriangleGraphObject mIncenterTriangle;
		private readonly IncircleConnectionHandler mConnectionHandler = new IncircleConnectionHandler();
	}
}
