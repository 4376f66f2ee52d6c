/*
 * Popup with a colour picker and two panels. Setting Color shows it in the old-colour panel and
 * loads it into the picker, and each change in the picker is copied to the new-colour panel.
 * Changed is raised only when OK is pressed, just before the popup dismisses, so listeners read
 * the final choice from Color.
 */
using Android.Content;
using Android.Extra;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Geometry.UI.Core
{
	public class LineColorPopupWindow : PopupWindow
	{
		private ColorPickerView _colorPicker;
		private ColorPanelView _oldColor;
		private ColorPanelView _newColor;

		public LineColorPopupWindow (View content, int width, int height) : base (content, width, height)
		{
			Init ();
		}

		private void Init ()
		{
			_colorPicker = (ColorPickerView)ContentView.FindViewById (Resource.Id.color_picker_view);
			_oldColor = (ColorPanelView)ContentView.FindViewById (Resource.Id.color_panel_old);
			_newColor = (ColorPanelView)ContentView.FindViewById (Resource.Id.color_panel_new);
			_colorPicker.Changed += delegate {
				OnChanged ();
			};
			ContentView.FindViewById<Button> (Resource.Id.label_properties_ok).Click += delegate {
				if (Changed != null) {
					Changed (this, System.EventArgs.Empty);
				}
				Dismiss ();
			};
			SetBackgroundDrawable (ContentView.Resources.GetDrawable (Android.Resource.Drawable.DialogFrame));
		}

		public Color Color { 
			get { 
				return _colorPicker.Color; 
			} 
			set { 
				// Set before the picker, so the old panel keeps the starting colour while the new
				// panel follows the edits.
				_oldColor.Color = value;
				_colorPicker.SetColor (value, true);
			}
		}

		public event System.EventHandler Changed;

		private void OnChanged ()
		{
			_newColor.Color = _colorPicker.Color;
		}
	}
}
