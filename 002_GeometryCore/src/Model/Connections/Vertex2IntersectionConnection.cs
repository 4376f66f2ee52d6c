/*
 * Keeps a point (Objects[0]) on one of the crossings of two other objects (Objects[1] and
 * Objects[2]). RecalcMetrics finds which entry of the crossing list from getIntersections matches
 * the point's current position and stores that index. Recalc asks for the crossings again and
 * moves the point to the entry with the same index. This works only if getIntersections keeps a
 * stable order for the two objects.
 */
using System;
using System.Collections.Generic;
namespace Geometry.Core.Model.Connections
{
	public class Vertex2IntersectionConnection : VertexConnectionBase
	{
		/// <summary>
		/// Index into the crossing list; −1 means no crossing matched the point, and then Recalc
		/// leaves the point alone.
		/// </summary>
		private int miPointIndex = -1;
		public Vertex2IntersectionConnection() : base(GraphObjectConnectionType.Vertex2Intersection)
		{
		}
		public int getPointIndex()
		{
			return this.miPointIndex;
		}
		public void setPointIndex(int aiValue)
		{
			this.miPointIndex = aiValue;
		}
		public override bool IsEmpty
		{
			get
			{
				// Needs all three objects: the point and the two objects it sits between.
				return base.Objects.Count < 3;
			}
		}
		public override bool IsSnappingConnection(GraphObject aObj1, GraphObject aObj2)
		{
			int num = base.Objects.IndexOf(aObj1);
			int num2 = base.Objects.IndexOf(aObj2);
			return num >= 0 && num <= 2 && num2 >= 0 && num2 <= 2;
		}
		public override void RecalcMetrics()
		{
			base.RecalcMetrics();
			if (base.Objects.Count < 3)
			{
				return;
			}
			GraphObject graphObject = (base.Objects[1] != null) ? base.Objects[1] : null;
			GraphObject graphObject2 = (base.Objects[2] != null) ? base.Objects[2] : null;
			PointGraphObject pointGraphObject = (base.Objects[0] is PointGraphObject) ? ((PointGraphObject)base.Objects[0]) : null;
			// The index is reset first, so a point that no longer lies on any crossing ends up at
			// −1.
			this.setPointIndex(-1);
			if (graphObject != null && graphObject2 != null && pointGraphObject != null)
			{
				List<Point> intersections = Geometry.Core.Calc.GeometryTools.getIntersections(graphObject, graphObject2, false);
				if (intersections != null)
				{
					for (int i = 0; i < intersections.Count; i++)
					{
						if (Geometry.Core.Calc.GeometryTools.comparePoints(intersections[i].X, intersections[i].Y, pointGraphObject.X, pointGraphObject.Y))
						{
							this.setPointIndex(i);
							break;
						}
					}
				}
			}
		}
		public override void Recalc(GraphObject aChangedObject)
		{
			base.Recalc(aChangedObject);
			if (base.Objects.Count < 3)
			{
				return;
			}
			GraphObject graphObject = (base.Objects[1] != null) ? base.Objects[1] : null;
			GraphObject graphObject2 = (base.Objects[2] != null) ? base.Objects[2] : null;
			PointGraphObject pointGraphObject = (base.Objects[0] is PointGraphObject) ? ((PointGraphObject)base.Objects[0]) : null;
			// A point whose line owner has its angle fixed is not moved by this connection at all.
			if (base.isIntersectionSnapping(pointGraphObject))
			{
				return;
			}
			if (this.getPointIndex() >= 0)
			{
				// The point moves only when one of the two crossing objects changed, or when a
				// full recalculation (null) is run.
				if (aChangedObject == graphObject || aChangedObject == graphObject2 || aChangedObject == null)
				{
					List<Point> intersections = Geometry.Core.Calc.GeometryTools.getIntersections(graphObject, graphObject2, false);
					// If the objects now cross fewer times than the stored index needs, the point
					// keeps its position, but the commit below still runs.
					if (intersections != null && this.getPointIndex() < intersections.Count)
					{
						base.moveVertex(pointGraphObject, intersections[this.getPointIndex()].X, intersections[this.getPointIndex()].Y);
					}
					if (aChangedObject != pointGraphObject && aChangedObject != pointGraphObject.TopOwner)
					{
						pointGraphObject.TopOwner.CommitChanges();
					}
				}
			}
		}
	}
}
