/*
 * Adds a metric label by tapping or dragging over a measurable object. A drag may start only when
 * a supported object lies under the first touch. On release, the object whose hit point is nearest
 * to the touch in logical coordinates is chosen, skipping children of angles. Objects linked to it
 * through TopOwner are gathered along with it and passed to Paper.OnNewMetricLabel, with the
 * chosen object added last. The loupe is always hidden for this tool.
 */
using System;
using System.Collections.Generic;
using Geometry.Core.Model;
using Geometry.Core.UI.Objects;
using Common.Core;
using Geometry.Core.Calc;

namespace Geometry.Core.Controllers
{
	public class MetricLabelCreateController : PointMoveController
	{

		public MetricLabelCreateController()
		{
		}

		#region GraphController overrides

		public override GraphControllerPriority Priority
		{
			get
			{
				return GraphControllerPriority.High;
			}
		}

		public override bool getIsLoupeVisible()
		{
			return false;
		}

		#endregion

		#region GraphPointController overrides

		protected override bool canStartDragging(CommonTouchSequence aEvent)
		{
			var objectList = new List<GraphObject>();
			var objectPoints = new List<Point>();
			getObjectsAtPoint(aEvent.Touches[0].X, aEvent.Touches[0].Y, objectList, objectPoints);

			foreach (var go in objectList)
				if (supportMetricLabels(go))
					return true;

			return false;
		}

		protected override void stopDragging(CommonTouchSequence aEvent)
		{
			base.stopDragging(aEvent);

			var objectList = new List<GraphObject>();
			var objectPoints = new List<Point>();
			getObjectsAtPoint(aEvent.Touches[0].X, aEvent.Touches[0].Y, objectList, objectPoints);

			var pickingDist = -1.0;
			Point foundPoint = null;
			GraphObject foundObject = null;
			GraphObject currentObject = null;
			double x = 0, y = 0;
			x = Paper.Converter.ScreenXToLogical(aEvent.Touches[0].X);
			y = Paper.Converter.ScreenYToLogical(aEvent.Touches[0].Y);
			var newObjectList = new List<GraphObject>();
			var newObjectPoints = new List<Point>();

			for (int i = 0, size = objectList.Count; i < size; ++i)
			{
				currentObject = objectList[i];
				// Children of an angle are skipped, so only the angle itself can be picked.
				if (currentObject.TopOwner != null && currentObject.TopOwner != currentObject &&
				    ignoreChildObjects(currentObject.TopOwner))
					continue;
				var dist = GeometryTools.distance(x, y, objectPoints[i].X, objectPoints[i].Y);
				// A negative pickingDist marks that nothing has been picked yet, so the first
				// candidate is always taken.
				if (pickingDist < 0 || dist < pickingDist)
				{
					foundObject = objectList[i];
					foundPoint = objectPoints[i];
					pickingDist = dist;
				}

				if (foundObject != null)
				{
					// Each object is checked only against the object found so far, so objects
					// visited before a closer one was found are not checked again.
					if (objectList[i].TopOwner == foundObject || foundObject.TopOwner == objectList[i])
					{
						newObjectList.Add(objectList[i]);
						newObjectPoints.Add(objectPoints[i]);
					}
				}
			}

			if (foundObject != null)
			{
				// The picked object always comes last in the lists, after its related objects.
				newObjectList.Add(foundObject);
				newObjectPoints.Add(foundPoint);
				Paper.OnNewMetricLabel(newObjectList, newObjectPoints);
			}
		}

		private bool ignoreChildObjects(GraphObject aObject)
		{
			return (aObject.Type == GraphObjectType.Angle);
		}

		#endregion

		private bool supportMetricLabels(GraphObject aObject)
		{
			return aObject is VertexGraphObject || aObject is LineGraphObject || aObject is PolygonGraphObject ||
			aObject is CircleGraphObject || aObject is PlaneCurveGraphObject ||
			aObject is EllipseGraphObject || aObject is ArcGraphObject ||
			aObject is AngleGraphObject;
		}
	}
}
