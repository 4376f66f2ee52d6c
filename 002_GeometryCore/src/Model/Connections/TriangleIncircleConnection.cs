/*
 * Keeps a circle inscribed in a triangle: when the triangle changes, or on a full recalc, the
 * circle is moved to the incentre and given the incircle radius. Both objects are found by type
 * rather than by position, so the order in which they were added does not matter.
 */
using Geometry.Core.Calc;
using System;

namespace Geometry.Core.Model.Connections
{
	public class TriangleIncircleConnection : GraphObjectConnection
	{
		public TriangleIncircleConnection () : 
			base (GraphObjectConnectionType.TriangleIncircle)
		{

		}

		public override bool IsEmpty
		{
			get { return GetPolygon () == null || getCircle () == null; }
		}

		public override bool IsSnappingConnection ( GraphObject aObj1, GraphObject aObj2 )
		{
			// Argument order matters: the circle must come first and the triangle second.
			return ((aObj2.Type == GraphObjectType.Triangle) &&
					(aObj1.Type == GraphObjectType.Circle));
		}

		public override bool IsDependentObject ( GraphObject aObject )
		{
			return (aObject.Type == GraphObjectType.Circle);
		}

		public override void Recalc ( GraphObject aChangedObject )
		{
			base.Recalc (aChangedObject);

			if (aChangedObject == null ||
				aChangedObject.Type == GraphObjectType.Triangle)
			{
				TriangleGraphObject triangle = GetPolygon () as TriangleGraphObject;
				CircleGraphObject circle = getCircle ();

				Point center = GeometryTools.calcTriangleIncenter (triangle);
				// When no incentre is found, the circle is left unchanged and is not committed.
				if (center != null)
				{
					circle.Center.X = center.X;
					circle.Center.Y = center.Y;
					circle.Radius = GeometryTools.calcTriangleIncircleRadius (triangle);

					circle.CommitChanges ();
				}
			}
		}

		protected CircleGraphObject getCircle ()
		{
			if (Objects != null)
			{
				foreach (GraphObject obj in Objects)
				{
					if (obj is CircleGraphObject)
						return obj as CircleGraphObject;
				}
			}

			return null;
		}
	}
}
