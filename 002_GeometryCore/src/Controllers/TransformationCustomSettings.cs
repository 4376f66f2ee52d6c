/*
 * Keeps the settings for one transformation: originals and copies as two lists that pair up by
 * index, a copy flag, and a list of objects excluded from the transformation. isObjectIncluded
 * maps a copy back to its original before it checks the exclusion list, so excluding an original
 * also excludes its copy.
 */
using System.Collections.Generic;

using Geometry.Core.Model;

namespace Geometry.Core.Controllers {
	/// <summary>
	/// TransformationCustomSettings is passed to the TransformationController through the CustomSettings interface.
	/// This settings object includes the list of original input objects that will be transformed repeatedly 
	/// by the transformation controller.
	/// </summary>
	public class TransformationCustomSettings
	{
		private List<GraphObject> maCopiedObjects;
		private List<GraphObject> maOriginalObjects;
		private bool mbCopyObjects;
		/// <summary>
		/// Excluded objects; setObjectIncluded adds an object only when it is absent, so each
		/// appears at most once.
		/// </summary>
		private readonly List<GraphObject> maHiddenObjects = new List<GraphObject>();

		public TransformationCustomSettings()
		{
		}

		public List<GraphObject> getOriginalObjects() {
			return maOriginalObjects;
		}

		public void setOriginalObjects(List<GraphObject> aValue) {
			maOriginalObjects = aValue;
		}

		public List<GraphObject> getCopiedObjects() {
			return maCopiedObjects;
		}
		
		public void setCopiedObjects(List<GraphObject> aValue) {
			maCopiedObjects = aValue;
		}

		public bool getCopyObjects() {
			return mbCopyObjects;
		}

		public void setCopyObjects(bool abValue) {
			mbCopyObjects = abValue;
		}
		
		public bool isObjectIncluded(GraphObject aObject) {
			if (maCopiedObjects != null) {
				int i = maCopiedObjects.IndexOf(aObject);
				// A copy at index 2 is replaced by originals[2]; an index past the end of the
				// originals leaves the object unmapped.
				if (i >= 0 && i < maOriginalObjects.Count) {
					aObject = (GraphObject)maOriginalObjects[i];
				}
			}
			return maHiddenObjects.IndexOf(aObject) < 0;
		}
		
		public void setObjectIncluded(GraphObject aObject, bool abIncluded) {
			int i = maHiddenObjects.IndexOf(aObject);
			if (i < 0 && !abIncluded) {
				maHiddenObjects.Add(aObject);
			} else if (i >= 0 && abIncluded) {
				maHiddenObjects.RemoveAt(i);
			}
		}
	}
}
