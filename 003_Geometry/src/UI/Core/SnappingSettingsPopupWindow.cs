/*
 * Popup with a multiple-choice list of snapping modes that reads and writes the graph paper's
 * instrument option flags. Each row maps to one or more GraphControllerOption bits. Rows are
 * checked from the current flags, and the apply button sets or clears each row's bits before
 * dismissing.
 */
using System;
using System.Text;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Views;
using Android.Widget;
using Geometry.UI;
using Geometry.Core.UI;
using Geometry.Core.Controllers;
using Geometry.Core.Model;

namespace Geometry.UI.Core
{
	class SnappingSettingsPopupWindow : PopupWindow
	{
		private ListView ObjectList
		{
			get { return ContentView.FindViewById<ListView>(Resource.Id.ObjectList); }
		}

		class SnappingOption 
		{
			public SnappingOption(int labelId, GraphControllerOption option)
			{
				LabelId = labelId;
				Option = option;
			}
			public int LabelId { get; set; }
			public GraphControllerOption Option { get; set; }
		}

		/// <summary>
		/// Array order is list row order, and the lines row groups three flags together.
		/// </summary>
		static SnappingOption[] _options = new SnappingOption[] {
			new SnappingOption(Resource.String.mode_points, GraphControllerOption.SnapToObjects),
			new SnappingOption(Resource.String.mode_lines, GraphControllerOption.SnapToPerpendicular | GraphControllerOption.SnapToParallel | GraphControllerOption.SnapToTangent),
			new SnappingOption(Resource.String.mode_grid, GraphControllerOption.SnapToGrid),
		};

		public SnappingSettingsPopupWindow(View content, int width, int height, GraphPaper paper) : base(content, width, height)
		{
			Focusable = true;


			var list = ObjectList;
			list.ChoiceMode = ChoiceMode.Multiple;
			var resources = content.Resources;

			var titles = new string[_options.Length];

			for (int i = 0; i < _options.Length; i++)
				titles [i] = resources.GetString (_options [i].LabelId);

			var adapter = new ArrayAdapter<string>(content.Context, Android.Resource.Layout.SimpleListItemMultipleChoice, titles);
			list.Adapter = adapter;


			for (int i = 0; i < _options.Length; i++)
			{
				// HasFlag is true only when every bit of the row is set, so the lines row starts
				// unchecked if just one of its three snaps is on.
				list.SetItemChecked (i, paper.Instruments.Options.HasFlag (_options [i].Option));
			}

			var button = content.FindViewById<Button> (Resource.Id.applyOptions);
			button.Click += (sender, e) =>
			{				
				// Starting from the current flags keeps any bits no row owns. Example: a checked
				// lines row ORs in all three line snaps, and an unchecked one clears all three,
				// even if only some were on before.
				var options = paper.Instruments.Options;
				for (int i = 0; i < _options.Length; i++)
				{
					if (list.IsItemChecked (i))
						options |= _options[i].Option;
					else
						options &= ~_options [i].Option;
				}
				paper.Instruments.Options = options;
				Dismiss ();
			};

			SetBackgroundDrawable (ContentView.Resources.GetDrawable (Android.Resource.Drawable.DialogHoloLightFrame));
		}

		public static SnappingSettingsPopupWindow Create(Activity context, GraphPaper paper)
		{
			var content = context.LayoutInflater.Inflate (Resource.Layout.SnappingSettings, null);
			return new SnappingSettingsPopupWindow (content, (int)context.Resources.GetDimension (Resource.Dimension.popup_window_width), -2, paper);
		}
	}
}
