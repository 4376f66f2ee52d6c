/*
 * Builds an XML workbook string from serializer events. Objects nest under a root object list,
 * connections go into a sibling connection list, and property values become attributes on
 * whichever element was opened last. A stack of entries tracks the open objects, so a nested
 * startObject is appended under the inner-objects element of the object above it. Calls must run
 * in order: startDocument first, then object and connection events, then endDocument. For a single
 * object with id a, the result is a graph-workbook root holding a graph-object-list, which holds a
 * graph-object with graph-id a, followed by an empty graph-connection-list.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Geometry.Core.Model;
using Geometry.Core.Model.Connections;

namespace Geometry.Core.Serialization
{
	// ----------------------------------------------------------------------------------
	// ###
	// ###  XML document serializer

	// ###

	public class XmlWorkbookSerializer : IWorkbookSerializer
	{
		/// <summary>
		/// Target of writeProperty; points at the latest object or connection element.
		/// </summary>
		private XElement mCurrentObjectNode;
		private XElement mRootConnectionList;
		private XElement mRootNode;
		private XElement mRootObjectList;
		/// <summary>
		/// Open objects, innermost last; each endObject pops one.
		/// </summary>
		private readonly List<ObjectXMLEntry> maObjectStack = new List<ObjectXMLEntry>();


		// ------------------------------------------------------------------------------
		// ###
		// ###  Writing
		// ###
		public void startDocument()
		{
			mRootNode = new XElement("graph-workbook");
			mCurrentObjectNode = mRootNode;
			mRootObjectList = new XElement("graph-object-list");
			mRootNode.Add(mRootObjectList);

			mRootConnectionList = new XElement("graph-connection-list");
			mRootNode.Add(mRootConnectionList);
		}

		// ###
		public void startObject(GraphObject aObject, string asId)
		{
			mCurrentObjectNode = new XElement("graph-object");
			// A null or empty id writes no graph-id attribute, and the deserializer then reads the
			// id back as an empty string.
			if ((null != asId) && (asId.Length > 0))
			{
				mCurrentObjectNode.Add(new XAttribute("graph-id", asId));
			}

			// append to last object on stack or to the root note
			if (maObjectStack.Count > 0)
			{
				// The parent must have had startChildren called first. Otherwise ChildrenNode is
				// still null and the Add call throws.
				XElement d = maObjectStack[maObjectStack.Count - 1].ChildrenNode;
				d.Add(mCurrentObjectNode);
			}
			else
			{
				mRootObjectList.Add(mCurrentObjectNode);
			}

			maObjectStack.Add(new ObjectXMLEntry(aObject, mCurrentObjectNode, null));
		}

		// ###
		public void startProperties()
		{
		}

		// ###
		public void writeProperty(string asName, string asValue)
		{
			// Writes to the most recently started object or connection. After a nested child has
			// started, this is the child, not the parent. Writing the same name twice on one
			// element makes XElement throw.
			mCurrentObjectNode.Add(new XAttribute(asName, asValue));
		}

		// ###
		public void endProperties()
		{
		}

		// ###
		public void startChildren()
		{
			var childrenNode = new XElement("inner-objects");
			// Calling this twice on the same object adds a second inner-objects element. Later
			// children go into the newest one.
			maObjectStack[maObjectStack.Count - 1].Node.Add(childrenNode);
			maObjectStack[maObjectStack.Count - 1].ChildrenNode = childrenNode;
		}

		// ###
		public void endChildren()
		{
		}

		// ###
		public void endObject()
		{
			// Only the stack is popped; mCurrentObjectNode keeps pointing at the closed element.
			maObjectStack.RemoveAt(maObjectStack.Count - 1);
		}

		// ###
		public void startConnection(GraphObjectConnection aConnection)
		{
			// Connections never enter the object stack and always attach to the root connection
			// list, however deeply objects are nested.
			mCurrentObjectNode = new XElement("graph-connection");
			mRootConnectionList.Add(mCurrentObjectNode);
		}

		// ###
		public void endConnection()
		{
		}


		// ------------------------------------------------------------------------------
		public string endDocument()
		{
			// Valid only after startDocument; before it, mRootNode is null.
			return mRootNode.ToString();
		}


		// ###
		private class ObjectXMLEntry
		{
			public readonly XElement Node;
			public XElement ChildrenNode;
			public GraphObject Object;

			public ObjectXMLEntry(GraphObject obj, XElement node, XElement childrenNode)
			{
				Object = obj;
				Node = node;
				ChildrenNode = childrenNode;
			}
		}
	}
}
