/*
 * Lists the formats a document can be shared in.
 */
namespace Geometry.UI.Core
{
	public enum ShareFormat
	{
		Image,
		PDF,
		Document
	}
}
