/*
 * Lets the user choose among several metric labels through a popup menu opened at a paper
 * position, then creates the chosen label using the base class's CreateMetricLabel.
 */
using System;
using System.Collections.Generic;

using Geometry.Core.View;
using Geometry.Core.UI;
using Android.App;
using Android.Views;
using Android.Widget;
using ColorPicker;
using Geometry.Core.Model;

using Common.Core;
using Common.Core.Resources;

using Geometry.UI.Fragments;

namespace Geometry.UI.Core
{
	public class NewMetricLabelController: NewMetricLabelControllerBase
	{
		private IGraphPaperDocumentView _document;
		private PopupMenu _menu;
		
		public NewMetricLabelController
		                               (IGraphPaperDocumentView document)
			: base(document.Paper)
		{
			_document = document;
		}
		
		protected override void ShowMetricLabelSelection(float x, float y, List<MetricLabel> labels) {
			// Only one selection menu is open at a time, so any earlier menu is dismissed first.
			if (_menu != null) {
				_menu.Dismiss();
			}
			
			_menu = _document.CreateMenuAt((int)x, (int)y, 0);
			int i = 0;
			foreach(var label in labels) {
				// Each item's id is its index in labels, so with three labels the ids are 0, 1 and
				// 2. The click handler uses that id to look the label up.
				_menu.Menu.Add(0, i, i, label.Label);
				i++;
			}
			
			_menu.MenuItemClick += delegate(object sender, PopupMenu.MenuItemClickEventArgs e) {
				var label = labels[e.Item.ItemId];
				CreateMetricLabel(label.Template, label.Object);
			};
			_menu.Show();
		}
	}
}
