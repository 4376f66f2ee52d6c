/*
 * Keeps an intersection point at the crossing of two lines: Objects[0] is the point, and
 * Objects[1] and Objects[2] are the lines. Recalc moves the point to the single crossing that
 * GeometryTools.getIntersections reports, and hides it when there are none or several.
 */
using Geometry.Core.Calc;
using System;
using System.Collections.Generic;

namespace Geometry.Core.Model.Connections
{
	public class IntersectionConnection : GraphObjectConnection
	{
		public IntersectionConnection () : 
			base (GraphObjectConnectionType.Intersection)
		{

		}

		public override void AddObject ( GraphObject aObject )
		{
			// Add object
			base.AddObject (aObject);

			// Perform commit changes for intersection object only when both objects are added in a connection list.
			if (!IsEmpty)
				Objects[0].CommitChanges ();
		}

		public override bool IsEmpty
		{
			// The point and both lines are needed; until the third object arrives, Recalc does
			// nothing.
			get { return Objects.Count < 3; }
		}

		public override bool BreakAutomatically
		{
			get { return false; }
		}

		public override bool IsDependentObject ( GraphObject aObject )
		{
			return (aObject.Type == GraphObjectType.Intersection);
		}

		public override bool IsSnappingConnection ( GraphObject aObj1, GraphObject aObj2 )
		{
			return false;
		}

		public override void Recalc ( GraphObject aChangedObject )
		{
			// A change to the intersection point itself is ignored, so only the lines can move it.
			if (aChangedObject == null || aChangedObject.Type != GraphObjectType.Intersection)
			{
				if (!IsEmpty)
				{
					IntersectionGraphObject point = Objects[0] as IntersectionGraphObject;		// the constrained object
					LineGraphObject line1 = Objects[1] as LineGraphObject;						// the owner object of constrained object
					LineGraphObject line2 = Objects[2] as LineGraphObject;						// the owner object of constrained object

					var intersections = GeometryTools.getIntersections (line1, line2);
					if (intersections != null && intersections.Count == 1)
					{
						point.Visible = true;
						point.X = intersections[0].X;
						point.Y = intersections[0].Y;
					}
					else
						point.Visible = false;

					point.CommitChanges ();
				}
			}
		}

		/// <summary>
		/// Returns the intersection point once it no longer lists this connection, for example
		/// after Disconnect; otherwise returns null.
		/// </summary>
		public override List<GraphObject> DeadObjects
		{
			get 
			{
				if (Objects.Count >= 1 &&
					Objects[0].Connections.IndexOf (this) < 0)
				{
					List<GraphObject> objects = new List<GraphObject> ();
					objects.Add (Objects[0]);
					return objects;
				}

				return null;
			}
		}
	}
}
