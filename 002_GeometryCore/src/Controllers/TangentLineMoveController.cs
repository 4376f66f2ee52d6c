/*
 * Moves a line by dragging its start point and only lets that point land on one target object,
 * found through a fixed-tangent connection. startDraggingObject records the target, and
 * snapToObject then refuses every other object. While a target exists, getHitDistance widens the
 * snap reach to the whole screen. dragPointTo restores the previous position whenever the base
 * drag did not end snapped to the target. Point, line, intersection, angle and circle-tangent
 * snapping are switched off here, and stopDragging and cancelDragging clear the target.
 */
using System.Collections.Generic;
using Common.Core;
using Geometry.Core.Model;
using Geometry.Core.Model.Connections;
using Geometry.Core.UI;
using Geometry.Core.Calc;

namespace Geometry.Core.Controllers
{
    public class TangentLineMoveController : LineMoveController
    {
        protected GraphObject mTargetObject;

        public TangentLineMoveController()            
        {
        }
        

        public override bool SnapToObjects
        {
            get
            {
                return true;
            }
        }
		
		/// <summary>
		/// Returns a one-element list holding the line's start point, so the end point is never
		/// offered.
		/// </summary>
		protected override List<PointGraphObject> getPoints(GraphObject aObject) {
			LineGraphObject line = aObject is LineGraphObject ? (LineGraphObject)aObject : null;
			List<PointGraphObject> points = new List<PointGraphObject>();
			points.Add((PointGraphObject)line.Start);
			return points;
		}

        protected override void startDraggingObject(GraphObject aObject, CommonTouchSequence aEvent)
        {
            // Reset first so a target from an earlier drag does not carry over when this object
            // has no matching connection.
            mTargetObject = null;
            List<GraphObjectConnection> connections = aObject.Connections;
            if (connections != null)
            {
                foreach (GraphObjectConnection connection in connections)
                {
                    if (connection.Type == GraphObjectConnectionType.TangentLineFixed
                            && connection.Objects.Count >= 2)
                    {
                        // The second object of the first fixed-tangent connection becomes the
                        // target; later matches are ignored because of the break.
                        mTargetObject = connection.Objects[1];
                        break;
                    }
                }
            }
            base.startDraggingObject(aObject, aEvent);
        }

        protected override void stopDragging(CommonTouchSequence aEvent)
        {
            mTargetObject = null;
            base.stopDragging(aEvent);
        }

        protected override void cancelDragging(CommonTouchSequence aEvent)
        {
            mTargetObject = null;
            base.cancelDragging(aEvent);
        }

        protected override bool snapToObject(GraphObject obj, Point aPoint, double adNewX, double adNewY)
        {
            // With a target set, any other object refuses the snap; without one, every object goes
            // to the base check.
            if (mTargetObject != null && obj != mTargetObject)
                return false;
            return base.snapToObject(obj, aPoint, adNewX, adNewY);
        }

        protected override bool snapToPoint(PointGraphObject aObject, Point aPoint, double adNewX, double adNewY)
        {
            return false;
        }

        protected override bool snapToLine(LineGraphObject aObject, Point aPoint, double adNewX, double adNewY)
        {
            return false;
        }

        protected override double getHitDistance()
        {
            // With a target, the reach is the larger screen side (for example 1920 on a 1080 by
            // 1920 screen), so the target can be snapped to from anywhere on screen.
            return mTargetObject != null ? System.Math.Max(Converter.ScreenWidth, Converter.ScreenHeight)
                                         : base.getHitDistance();
        }

        protected override bool canHitTestObject(GraphObject aObject)
        {
            return aObject.SubType == "tangent";
        }

        protected override void dragPointTo(double adLogicalX, double adLogicalY)
        {
            // The position is saved before the base drag so it can be put back below.
            double oldX = getHitPoint().X;
            double oldY = getHitPoint().Y;

            base.dragPointTo(adLogicalX, adLogicalY);

            GraphObject obj = getSnappedObject();
            // With no target, obj can never equal it, so the point only moves while it is snapped
            // onto the target.
            if (obj == null || obj != mTargetObject)
            {
                getHitPoint().X = oldX;
                getHitPoint().Y = oldY;
            }
        }
        
        protected override bool snapToObjectIntersections(Point aPoint, double adScreenX, double adScreenY)
        {
            return false;
        }
        
        protected override bool snapLineAngle(LineGraphObject aObject, Point aPoint, double adNewX, double adNewY)
        {
            return false;
        }

        protected override bool snapToCircleTangent(LineGraphObject aLine, CircleGraphObject aCircle, Point aPoint, double adNewX, double adNewY)
        {
            return false;
        }
        
        protected override bool getIsLongTapEnabled()
        {
            return false;
        }
    }
}
