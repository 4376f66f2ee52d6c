/*
 * When the paper reports a new intersection, converts its logical position to screen pixels and
 * opens the new-intersection popup menu there. If the user picks the create item, it asks
 * GraphPaperTools to build the intersection from the objects carried by that same event.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Geometry.Core.Events;
using Geometry.Core.Model;
using Geometry.Core.UI;

namespace Geometry.UI.Core
{
	public class CreateIntersectionController
	{
		public CreateIntersectionController (IGraphPaperDocumentView document)
		{
			GraphPaper paper = document.Paper;
			paper.NewIntersection += delegate(object sender, GraphIntersectionEventArgs e) {
				int x = (int)paper.Converter.LogicalXToScreen (e.getLogicalX ());
				int y = (int)paper.Converter.LogicalYToScreen (e.getLogicalY ());
				PopupMenu popup = document.CreateMenuAt (x, y, Resource.Menu.new_intersection);

				popup.MenuItemClick += delegate(object sender2, PopupMenu.MenuItemClickEventArgs e2) {
					if (e2.Item.ItemId == Resource.Id.new_intersection_create) {
						GraphPaperTools.CreateIntersection (paper, e.getObjects ());
					}
				};
				popup.Show ();
			};
		}
	}
}
