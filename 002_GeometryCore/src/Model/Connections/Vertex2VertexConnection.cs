/*
 * Makes one point (Objects[0]) follow another point (Objects[1]), so they stay together. Only a
 * change to the leading point, or a full recalculation, moves the follower. When the follower's
 * line owner has its angle fixed by a connection, the follower goes to the leading point only if
 * that point lies on the line.
 */
using System;
namespace Geometry.Core.Model.Connections
{
	public class Vertex2VertexConnection : VertexConnectionBase
	{
		public Vertex2VertexConnection() : base(GraphObjectConnectionType.Vertex2Vertex)
		{
		}
		public override bool IsSnappingConnection(GraphObject aObj1, GraphObject aObj2)
		{
			// Checks only the two objects' types, not whether they belong to this connection.
			return aObj1 is PointGraphObject && aObj2 is PointGraphObject;
		}
		public override bool IsEmpty
		{
			get
			{
				return base.Objects.Count < 2;
			}
		}
		public override void Recalc(GraphObject aChangedObject)
		{
			base.Recalc(aChangedObject);
			PointGraphObject pointGraphObject = (base.Objects[1] is PointGraphObject) ? ((PointGraphObject)base.Objects[1]) : null;
			PointGraphObject pointGraphObject2 = (base.Objects[0] is PointGraphObject) ? ((PointGraphObject)base.Objects[0]) : null;
			if (pointGraphObject == null || pointGraphObject2 == null)
			{
				return;
			}
			// Movement goes one way: changing the follower itself does not move the leading point.
			if (base.Objects.Count >= 2 && (aChangedObject == null || aChangedObject == pointGraphObject))
			{
				if (base.isIntersectionSnapping(pointGraphObject2))
				{
					base.movePointToIntersection(pointGraphObject2, pointGraphObject);
				}
				else
				{
					base.moveVertex(pointGraphObject2, pointGraphObject.X, pointGraphObject.Y);
				}
				// Commits on the direct Owner, not TopOwner, and only when there is an owner.
				if (pointGraphObject2 != aChangedObject && aChangedObject != pointGraphObject2.Owner && pointGraphObject2.Owner != null)
				{
					pointGraphObject2.Owner.CommitChanges();
				}
			}
		}
	}
}
