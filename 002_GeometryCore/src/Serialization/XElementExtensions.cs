/*
 * Adds an attribute lookup to XElement that falls back to a chosen default instead of null when
 * the attribute is absent.
 */
using System;
using System.Xml.Linq;

namespace Geometry.Core.Serialization
{
	/// <summary>
	/// Summary description for XElementExtensions.
	/// </summary>
	public static class XElementExtensions
	{
		/// <summary>
		/// Returns the attribute's text, or defaultValue when no attribute of that name exists; an
		/// attribute that is present but empty still yields the empty string.
		/// </summary>
		public static string AttributeValue(this XElement node, string attributeName, string defaultValue = null)
		{
			var attr = node.Attribute(attributeName);
			return attr == null ? defaultValue : attr.Value;
		}
	}
}
