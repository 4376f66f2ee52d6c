/*
 * Gives access to a document view's graph paper and Android context, and lets it open popup menus
 * at a point.
 */
using Android.Content;
using Android.Widget;
using Geometry.Core.UI;

namespace Geometry.UI.Core
{
	public interface IGraphPaperDocumentView
	{
		GraphPaper Paper { get; }
		PopupMenu CreateMenuAt (int x, int y, int menuResourceId);
		Context Context { get; }
	}
}
