/*
 * Lets Intersection objects be hit as points at Medium priority, and makes taps on them report the
 * object instead of proposing a new line intersection.
 */
using Geometry.Core.Model;
using Geometry.Core.UI.Objects;

namespace Geometry.Core.Controllers {
	public class IntersectionGraphController: GraphObjectDraggingController {

        public IntersectionGraphController()
            : base(GraphObjectType.Intersection)
        {

        }

        public override GraphControllerPriority Priority
        {
            get { return GraphControllerPriority.Medium; }
        }

        protected override bool hitTestObject(GraphObject aObject, double x, double y, Point aObjectPoint)
        {
            return hitTestPoint(aObject as PointGraphObject, x, y, aObjectPoint);
        }

        /// <summary>
        /// Always false, so a completed tap goes straight to notifyObjectClicked.
        /// </summary>
        protected override bool notifyIntersectionClick(double adLocalX, double adLocalY)
        {
            return false;
        }
	}
}
