/*
 * Walks an XML workbook text and replays it as a sequence of callback events: start of document,
 * each object with its nested children depth-first, each connection, then end of document. The
 * callback reads attribute values through readProperty while an event is in progress. The field
 * mCurrentNode links the two: it is pointed at each element just before its events fire, so
 * readProperty answers for that element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Geometry.Core.Serialization
{
	public class XmlWorkbookDeserializer : IWorkbookDeserializer
	{
		/// <summary>
		/// Set only after a successful parse; the failure path uses the argument directly.
		/// </summary>
		private IDeserializerCallback mCallback;
		/// <summary>
		/// Element whose attributes readProperty reads; reassigned as parsing moves from node to
		/// node.
		/// </summary>
		private XElement mCurrentNode;

		// ------------------------------------------------------------------------------
		// ###
		// ###  read
		// ###
		public void readDocument(string data, IDeserializerCallback aCallback)
		{
			XDocument document;
			try
			{
				document = XDocument.Parse(data);
				mCurrentNode = document.Root;
			}
			catch (Exception)
			{
				mCurrentNode = new XElement("graph-workbook");
				// Malformed text still produces a balanced start/end pair with no objects or
				// connections in between.
				aCallback.startDocument();
				aCallback.endDocument();
				return;
			}


			mCallback = aCallback;
			aCallback.startDocument();

			// read objects
			IEnumerable<XElement> objectList = document.Root.Elements("graph-object-list");
			if (objectList.Any())
			{
				// Only the first list element is read; any further graph-object-list siblings are
				// ignored.
				foreach (XElement node in objectList.First().Elements("graph-object"))
				{
					readObject(node);
				}
			}

			// read connections
			objectList = document.Root.Elements("graph-connection-list");
			if (objectList.Any())
			{
				// Connections carry no children, so start and end fire back to back while
				// mCurrentNode points at the connection.
				foreach (XElement node in objectList.First().Elements("graph-connection"))
				{
					mCurrentNode = node;
					mCallback.startConnection();
					mCallback.endConnection();
				}
			}
			aCallback.endDocument();
		}

		// ---------------------------------------------------------------------------
		public string readProperty(string asName)
		{
			// A missing attribute yields an empty string rather than null, so callers can test
			// Length without a null check.
			return mCurrentNode.AttributeValue(asName, string.Empty);
		}


		// ------------------------------------------------------------------------------
		// ###
		// ###  read

		// ###
		private void readObject(XElement node)
		{
			mCurrentNode = node;
			// The callback may refuse an object by returning false; its children are then skipped
			// and neither endChildren nor endObject is sent for it.
			if (!mCallback.startObject(readProperty("graph-id")))
			{
				return;
			}

			mCallback.startChildren();

			IEnumerable<XElement> objectList = node.Elements("inner-objects");
			if (objectList.Any())
			{
				// Recursion is depth-first. mCurrentNode is left on the last descendant visited,
				// so readProperty during endChildren or endObject reads that node, not this one.
				objectList = objectList.First().Elements("graph-object");
				foreach (XElement node1 in objectList)
				{
					readObject(node1);
				}
			}

			mCallback.endChildren();
			mCallback.endObject();
		}
	}
}
