/*
 * Popup for choosing a line style from a single-choice list and a thickness from a seek bar.
 * Changed fires on every bar move, row selection or row click, so listeners see each edit as it
 * happens; the OK button only dismisses. Both controls are looked up from ContentView on each
 * access.
 */
using System;
using Android.Views;
using Android.Widget;
using Geometry.Core.Painters;
using Geometry.Core.UI;

namespace Geometry.UI.Core
{
	public class LineStylePopupWindow : PopupWindow
	{
		public LineStylePopupWindow (View content, int width, int height) : base (content, width, height)
		{
			// Lets the popup take focus so the list and the bar receive input.
			Focusable = true;

			ListView list = StyleList;
			list.ChoiceMode = ChoiceMode.Single;
			var res = content.Resources;
			var adapter = new ArrayAdapter<string> (
				              content.Context, Android.Resource.Layout.SimpleListItemSingleChoice,
				              new string[]{ res.GetString (Resource.String.LINE_DASHDOT), res.GetString (Resource.String.LINE_DOT), 
					res.GetString (Resource.String.LINE_SOLID), res.GetString (Resource.String.LINE_DASH) });
			list.Adapter = adapter;
			WidthBar.ProgressChanged += delegate {
				OnChanged ();
			};

			list.ItemSelected += delegate {
				OnChanged ();
			};
			list.ItemClick += delegate {
				OnChanged ();
			};

			content.FindViewById<Button> (Resource.Id.label_properties_ok).Click += delegate {
				Dismiss ();
			};
			SetBackgroundDrawable (ContentView.Resources.GetDrawable (Android.Resource.Drawable.DialogFrame));
		}

		public event EventHandler Changed;

		private void OnChanged ()
		{
			if (Changed != null) {
				Changed (this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Same order as the adapter's labels (dash-dot, dot, solid, dash), so a checked row index
		/// maps to its style here; keep both arrays aligned when editing either.
		/// </summary>
		private static LineStyle[] _styles = new LineStyle[]{ LineStyle.DashDot, LineStyle.Dot, LineStyle.Solid, LineStyle.Dash };

		public int Thickness { 
			get { 
				// The bar starts at 0, so thickness is one more. Progress 0 is thickness 1, and
				// setting thickness 3 moves the bar to 2.
				return WidthBar.Progress + 1; 
			} 
			set { 
				WidthBar.Progress = value - 1;
			}
		}

		public LineStyle Style { 
			get { 
				// Needs a checked row; the checked position indexes _styles in adapter order, so
				// row 2 gives Solid.
				return _styles [StyleList.CheckedItemPosition];
			} 
			set { 
				int position = Array.IndexOf<LineStyle> (_styles, value);
				StyleList.SetItemChecked (position, true);
			}
		}


		private SeekBar WidthBar { 
			get { 
				return ContentView.FindViewById<SeekBar> (Resource.Id.label_properties_thickness); 
			} 
		}

		private ListView StyleList { 
			get { 
				return ContentView.FindViewById<ListView> (Resource.Id.label_properties_style_list); 
			} 
		}

	}
}
