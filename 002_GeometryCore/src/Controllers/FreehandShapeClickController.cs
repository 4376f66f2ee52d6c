/*
 * Lets a finished freehand stroke be hit and dragged as an object, with a 200 drag start delay,
 * medium priority and long tap disabled.
 */
using Common.Core;
using Geometry.Core.Model;

namespace Geometry.Core.Controllers
{
    public class FreehandShapeClickController : GraphObjectDraggingController
    {
        public FreehandShapeClickController()
            : base(GraphObjectType.Freehand)
        {
            miDragStartDelay = 200;
        }

        public override GraphControllerPriority Priority
        {
            get { return GraphControllerPriority.Medium; }
        }

        protected override bool getIsLongTapEnabled()
        {
            return false;
        }

        protected override bool hitTestObject(GraphObject aObject, double x, double y, Point aObjectPoint)
        {
            // Hits are decided by the freehand stroke test.
            return hitTestFreehand(aObject, x, y, aObjectPoint);
        }
    }
}
