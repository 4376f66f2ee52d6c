/*
 * Keeps one ObjectsIntersection for each pair of objects on the paper. Adding an object pairs it
 * with every entry already on the paper. Changing an object invalidates the pairs that include it,
 * so their crossings are computed again the next time they are read. Removing an object drops its
 * pairs.
 */
using System.Collections.Generic;
using Geometry.Core.UI;
using Geometry.Core.UI.Objects;
namespace Geometry.Core.Model.Intersections
{
	public class ObjectsIntersectionRegistry
	{
		private readonly List<ObjectsIntersection> maIntersections = new List<ObjectsIntersection>();

		public ObjectsIntersectionRegistry()
		{
		}

		public List<ObjectsIntersection> Intersections
		{
			get
			{
				return maIntersections;
			}
		}

		/// <summary>
		/// Only marks the pairs invalid; the crossings are computed again the next time they are
		/// read.
		/// </summary>
		public void RecalcObject(GraphObject aObject)
		{
			List<ObjectsIntersection> intersections = maIntersections;
			if (intersections == null)
				return;
			foreach (ObjectsIntersection mObjectsIntersection in intersections)
			{
				if (mObjectsIntersection.Object1 == aObject || mObjectsIntersection.Object2 == aObject)
					mObjectsIntersection.Invalidate();
			}
		}

		public void RecalcAll()
		{
			foreach (ObjectsIntersection mIntersection in maIntersections)
				mIntersection.Invalidate();
		}

		/// <summary>
		/// Pairs the object with each paper entry that exists at call time, so objects added later
		/// must make their own pairs with it.
		/// </summary>
		public void AddObject(GraphObject aObject, GraphPaper aPaper)
		{
			List<GraphObjectLayerEntry> objects = aPaper.Objects;
			if (objects == null)
				return;
			foreach (GraphObjectLayerEntry graphObjectLayerEntry in objects)
				maIntersections.Add(new ObjectsIntersection(graphObjectLayerEntry.get_object(), aObject));
		}

		public void RemoveObject(GraphObject aObject)
		{
			int count = maIntersections.Count;
			// Walks backward so RemoveAt does not shift entries that have not been checked yet.
			for (int index = count - 1; index >= 0; --index)
			{
				ObjectsIntersection mIntersection = maIntersections[index];
				if (mIntersection.Object1 == aObject || mIntersection.Object2 == aObject)
					maIntersections.RemoveAt(index);
			}
		}
	}
}
