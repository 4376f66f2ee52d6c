/*
 * Popup that lists the graph's objects with checkboxes so the user can choose which ones a
 * transformation includes. Checks start from the settings, each tap raises Changed, and the apply
 * button writes every check back to the settings and dismisses the popup.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using System;

using Geometry.UI;
using Geometry.Core.UI;
using Geometry.Core.Model;
using Common.Core;
using Geometry.Core.Controllers;
using Geometry.Core.Measure;
using Geometry.Core.Transformations;

namespace Geometry.UI.Core
{
	public class ObjectListPopupWindow : PopupWindow
	{

		private ListView ObjectList
		{
			get { return ContentView.FindViewById<ListView>(Resource.Id.ObjectList); }
		}

		public ObjectListPopupWindow(View content, int width, int height, GraphPaper paper, TransformationCustomSettings settings) : base(content, width, height)
		{
			Focusable = true;
			var objects = GraphTransformationBase.GetObjects (paper);

			var titles = new string[objects.Count];
			for (int i = 0; i < objects.Count; i++)
			{
				titles[i] = MeasurementsBuilder.getObjectTitle (objects[i]);
			}

			int resId;
			// With no objects, a single placeholder row is shown in a plain layout. The check and
			// apply loops then run zero times, so applying only dismisses.
			if (objects.Count == 0)
			{
				titles = new string[] { content.Resources.GetText (Resource.String.no_objects) };
				resId = Android.Resource.Layout.SimpleListItem1;
			}
			else
			{
				resId = Android.Resource.Layout.SimpleListItemMultipleChoice;
			}

			var list = ObjectList;
			list.ChoiceMode = ChoiceMode.Multiple;
			var resources = content.Resources;
			var adapter = new ArrayAdapter<string>(content.Context, resId, titles);
			list.Adapter = adapter;


			// List positions equal indexes in objects, and the apply handler relies on this when
			// it reads the checks back.
			for (int i = 0; i < objects.Count; i++)
			{
				list.SetItemChecked (i, settings.isObjectIncluded (objects[i]));
			}

			// We can't set an OnCheckedChange listener to the list, 
			// because the change happens itself argh!
			list.ItemSelected += (sender, e) => OnChanged ();
			// Changed carries no data, and settings stay untouched until the apply button is
			// pressed.
			list.ItemClick += (sender, e) => OnChanged ();

			var button = content.FindViewById<Button> (Resource.Id.applyOptions);
			button.Click += (sender, e) =>
			{				
				for (int i = 0; i < objects.Count; i++)
				{
					settings.setObjectIncluded (objects[i], list.IsItemChecked(i));
				}
				Dismiss ();
			};

			SetBackgroundDrawable (ContentView.Resources.GetDrawable (Android.Resource.Drawable.DialogHoloLightFrame));
		}

		public event EventHandler Changed;

		private void OnChanged()
		{
			if (Changed != null) Changed (this, EventArgs.Empty);
		}

	}

}
