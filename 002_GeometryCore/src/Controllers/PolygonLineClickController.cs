/*
 * Lets existing polygon lines be picked and dragged at medium priority, after a drag start delay
 * of 200. Hits are tested along the line itself, with the flags passed to hitTestGraphLine.
 */
using Geometry.Core.Calc;
using Geometry.Core.Model;

namespace Geometry.Core.Controllers
{
	public class PolygonLineClickController : GraphObjectDraggingController
	{
		public PolygonLineClickController() : base(GraphObjectType.PolygonLine)
		{
			miDragStartDelay = 200;
		}
		
		public override GraphControllerPriority Priority { get { return GraphControllerPriority.Medium; } }
		
		protected override bool hitTestObject (GraphObject aObject, double x, double y, Point aObjectPoint)
		{
			PolygonLineGraphObject line = aObject as PolygonLineGraphObject;

			return hitTestGraphLine (line, x, y, aObjectPoint, false, true);
		}
	}
}
