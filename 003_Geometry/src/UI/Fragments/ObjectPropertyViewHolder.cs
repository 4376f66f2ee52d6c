/*
 * Binds one ObjectPropertyItem to a list row and lets the user edit its parameter in place.
 * GetView picks a layout by the row's view type, fills in the title and value, and attaches a
 * click handler chosen by whether the parameter has options, what its data type is, and its step.
 * Each handler opens a dialog. Only the positive button writes item.Parameter.value, pushes it
 * through the IPropertyItemEditor, and redraws the row's value text or icon. The holder keeps only
 * the most recently bound item and view, and Detach must run before rebinding so click handlers
 * don't pile up on a reused view.
 */
using System;

using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Support.V7.App;
using Android.Extra;
using Android.Graphics;

using Common.Core;
using Geometry.UI.Core;
using Geometry.Core.Model;
using Geometry.Core.Painters;

using AlertDialog = Android.Support.V7.App.AlertDialog;

namespace Geometry.UI.Fragments
{
	public class ObjectPropertyViewHolder : Java.Lang.Object
	{
		/// <summary>
		/// context supplies inflation, resources and dialogs. editor formats values for display and
		/// receives every committed change.
		/// </summary>
		public ObjectPropertyViewHolder (Activity context, IPropertyItemEditor editor)
		{
			this.context = context;
			this.editor = editor;
		}

		/// <summary>
		/// A new layout is inflated only when convertView is null. A reused view is expected to
		/// already match this item's ViewType, because its layout is not checked.
		/// </summary>
		public View GetView (ObjectPropertyItem item, View convertView, ViewGroup parent)
		{
			this.item = item;

			View view = convertView;
			if (view == null) {
				// No convert view, create one
				int layoutId = 0;
				switch (item.ViewType) {
				case PropertyViewType.Section:
					layoutId = Resource.Layout.layout_item_property_section;
					break;
				case PropertyViewType.Switch:
					layoutId = Resource.Layout.layout_item_property_check;
					break;
				case PropertyViewType.Image:
					layoutId = Resource.Layout.layout_item_image_text;
					break;
				default:
					layoutId = Resource.Layout.layout_item_property_text;
					break;
				}

				view = context.LayoutInflater.Inflate(layoutId, parent, false);
			}

			itemView = view;

			// Only TextValue rows (the default case) show a value text. Section rows read their
			// title from a different view id.
			bool isEditable = false;
			int titleId = Resource.Id.text_property_title;
			switch (item.ViewType) {
			case PropertyViewType.Section:
				titleId = Resource.Id.label_property_section;
				break;
			case PropertyViewType.Switch:
			case PropertyViewType.Image:
				break;
			default:
				isEditable = true;
				break;
			}

			// Assign labels
			TextView titleView = view.FindViewById<TextView> (titleId);
			// Covers layouts whose root view is itself the title TextView.
			if (titleView == null && view is TextView) {
				titleView = view as TextView;
			}
			if (titleView != null) {
				titleView.Text = item.Title;
			}

			if (isEditable) {
				UpdateValue (view);
				// Read-only parameters keep their value text but show it in gray.
				if (!item.Parameter.getIsEditable()) {
					view.FindViewById<TextView> (Resource.Id.text_property_value).SetTextColor (context.Resources.GetColor (Resource.Color.grayText));
				}
			}

			// Items without a Parameter, such as sections, get no click handler. Any parameter
			// with options opens the list dialog, whatever its ViewType.
			if (item.Parameter != null) {
				// Show value
				if (item.Parameter.getOptions().Count == 0) {
					switch (item.ViewType) {
					case PropertyViewType.Switch:
						// Switch rows use the title view as the checkbox itself.
						checkedView = view.FindViewById<CheckedTextView> (Resource.Id.text_property_title);
						checkedView.Checked = item.Checked;
						checkedView.Click += OnCheckClick;
						break;
					case PropertyViewType.Image:
						UpdateImageParameter (view);
						view.Click += OnImageClick;
						break;
					case PropertyViewType.TextValue:
						// A NUMBER_BOUND parameter gets the bounded-number editor even when its
						// editable flag is false.
						if (item.Parameter.getDataType() == ParameterType.NUMBER_BOUND) {
							view.Click += OnBoundNumberClick;
						}
						else if (item.Parameter.getIsEditable()) {
							view.Click += OnEditableValueClick;
						}
						break;
					}
				}
				else {
					view.Click += ShowListDialog;
				}
			}

			return view;
		}

		/// <summary>
		/// Removes every handler GetView could have added, so a recycled view doesn't fire edits
		/// for an earlier item.
		/// </summary>
		public void Detach ()
		{
			if (checkedView != null) {
				checkedView.Click -= OnCheckClick;
				checkedView = null;
			}

			if (itemView != null) {
				itemView.Click -= OnImageClick;
				itemView.Click -= OnBoundNumberClick;
				itemView.Click -= OnEditableValueClick;
				itemView.Click -= ShowListDialog;

				itemView = null;
			}
		}

		/// <summary>
		/// The item toggles first, then its Checked state is copied into the parameter and the
		/// checkbox, so all three agree before the editor applies it.
		/// </summary>
		void OnCheckClick (object sender, EventArgs e)
		{
			item.Toggle ();
			item.Parameter.value = item.Checked;
			checkedView.Checked = item.Checked;
			ApplyValue ();
		}

		/// <summary>
		/// Picks a dialog by data type, and any other type does nothing. Line width is bounded to 1
		/// through 10 unless the parameter defines its own minimum or maximum.
		/// </summary>
		void OnImageClick (object sender, EventArgs e)
		{
			if (item.Parameter.getDataType() == ParameterType.LINE_STYLE) {
				ShowLineStyleDialog (itemView);
				return;
			}
			if (item.Parameter.getDataType() == ParameterType.LINE_WIDTH) {
				ShowNumberDialog (itemView, 1, 10);
				return;
			}
			if (item.Parameter.getDataType() == ParameterType.POINT_STYLE) {
				ShowPointStyleDialog (itemView);
				return;
			}
			if (item.Parameter.getDataType() == ParameterType.COLOR) {
				ShowColorDialog (itemView);
				return;
			}
		}

		/// <summary>
		/// A step of int 1 opens the number picker and a double step opens the slider. Any other
		/// step, such as int 2, opens nothing.
		/// </summary>
		void OnBoundNumberClick (object sender, EventArgs e)
		{
			object step = item.Parameter.getStep();
			if (step is int && (int)step == 1) {
				ShowNumberDialog (itemView);
			}
			else if (step is double) {
				ShowSliderDialog (itemView);
			}
		}

		/// <summary>
		/// Multiline text gets a five-line editor, METRIC and NUMBER use the numpad, and other
		/// types are ignored.
		/// </summary>
		void OnEditableValueClick (object sender, EventArgs e)
		{
			ParameterType dataType = item.Parameter.getDataType();
			if (dataType == ParameterType.TEXT) {
				ShowTextDialog (itemView);
			}
			else if (dataType == ParameterType.TEXT_MULTYLINE) {
				ShowTextDialog (itemView, 5);
			}
			else if (dataType == ParameterType.METRIC
				|| dataType == ParameterType.NUMBER)
			{
				ShowMetricDialog (itemView);
			}
		}

		/// <summary>
		/// The shown text comes from editor.FormatValue. Layouts without a value view are left as
		/// they are.
		/// </summary>
		void UpdateValue (View content)
		{
			TextView textView = content.FindViewById<TextView> (Resource.Id.text_property_value);
			if (textView != null) {
				textView.Text = editor.FormatValue (item);
			}
		}

		/// <summary>
		/// Renders the row icon from the current parameter value. The point style icon is square
		/// and uses the height for both sides. Line width and line style icons need the item's
		/// object to be a StrokedGraphObject, and if no image is produced the old icon stays.
		/// </summary>
		void UpdateImageParameter (View content)
		{
			Bitmap image = null;
			int imageWidth = (int)context.Resources.GetDimension (Resource.Dimension.itemIconWidth);
			int imageHeight = (int)context.Resources.GetDimension (Resource.Dimension.itemIconHeight);

			StrokedGraphObject obj = item.Object as StrokedGraphObject;

			switch (item.Parameter.getDataType()) {
			case ParameterType.COLOR:
				image = ImageTools.RenderColorPicker(imageWidth, imageHeight, (uint)item.Parameter.value);
				break;
			case ParameterType.POINT_STYLE:
				image = ImageTools.RenderPoint (imageHeight, imageHeight,
					context.Resources.GetDimension (Resource.Dimension.settingsLineWidth),
					(PointStyle)item.Parameter.value,
					obj.Color);
				break;
			case ParameterType.LINE_WIDTH:
				if (obj != null) {
					image = ImageTools.RenderLineStyle(imageWidth, imageHeight, (float)(double)item.Parameter.value, LineStyle.Solid, obj.Color);
				}
				break;
			case ParameterType.LINE_STYLE:
				if (obj != null) {
					image = ImageTools.RenderLineStyle (imageWidth, imageHeight, (float)obj.Width, (LineStyle)item.Parameter.value, obj.Color);
				}
				break;
			}

			if (image != null) {
				content.FindViewById<ImageView> (Resource.Id.image_property_icon).SetImageDrawable (new Android.Graphics.Drawables.BitmapDrawable (image));
			}
		}

		/// <summary>
		/// The order must match the lineStyles array resource, because the checked row's index is
		/// used to look up this table.
		/// </summary>
		static LineStyle[] _styles = new LineStyle[] {
			LineStyle.Solid,
			LineStyle.Dash,
			LineStyle.Dot,
			LineStyle.DashDot
		};

		void ShowLineStyleDialog (View viewFrom)
		{
			AlertDialog.Builder builder = new AlertDialog.Builder (context);

			builder.SetTitle (item.Title);

			// The index is -1 when the current value isn't in the table, and then no row starts
			// checked.
			int idx = Array.IndexOf (_styles, (LineStyle)item.Parameter.value);

			// Selections only update idx. The parameter changes only when this button is pressed,
			// and Cancel leaves it untouched.
			builder.SetPositiveButton (Resource.String.cancel_setup_text, delegate {
				item.Parameter.value = _styles[idx];
				ApplyValue ();
				UpdateImageParameter (viewFrom);
			});

			builder.SetNegativeButton (Resource.String.cancel, delegate {
			});

			builder.SetSingleChoiceItems (Resource.Array.lineStyles, idx, delegate(object sender, DialogClickEventArgs e) {
				idx = e.Which;
			});

			builder.Create ().Show ();
		}

		/// <summary>
		/// The order must match the pointStyles array resource, because the chosen row indexes this
		/// table.
		/// </summary>
		static PointStyle[] _pointStyles = new PointStyle[] {
			PointStyle.Circle,
			PointStyle.Empty,
			PointStyle.Square
		};

		void ShowPointStyleDialog (View viewFrom)
		{
			AlertDialog.Builder builder = new AlertDialog.Builder (context);

			builder.SetTitle (item.Title);

			// A style outside the table (a vector's arrow or hidden start) checks no row; OK then
			// keeps it unless the user picks one.
			int idx = Array.IndexOf (_pointStyles, (PointStyle)item.Parameter.value);

			builder.SetPositiveButton (Resource.String.cancel_setup_text, delegate {
				if (idx < 0) {
					return;
				}
				item.Parameter.value = _pointStyles[idx];
				ApplyValue ();
				UpdateImageParameter (viewFrom);
			});

			builder.SetNegativeButton (Resource.String.cancel, delegate {
			});

			builder.SetSingleChoiceItems (Resource.Array.pointStyles, idx, delegate(object sender, DialogClickEventArgs e) {
				idx = e.Which;
			});

			builder.Create ().Show ();
		}

		/// <summary>
		/// The first option whose value Compare matches starts checked. If none matches, idx stays
		/// -1 and OK changes nothing until a row is picked.
		/// </summary>
		void ShowListDialog (object sender1, EventArgs e1)
		{
			AlertDialog.Builder builder = new AlertDialog.Builder (context);

			builder.SetTitle (item.Title);

			int idx = -1;
			for (var i = 0; i < item.Parameter.getOptions().Count; i++) {
				if (item.Parameter.Compare (item.Parameter.getOptions()[i].value)) {
					idx = i;
					break;
				}
			}

			builder.SetPositiveButton (Resource.String.cancel_setup_text, delegate {
				if (idx < 0) {
					return;
				}
				item.Parameter.value = item.Parameter.getOptions()[idx].value;
				ApplyValue ();
				UpdateImageParameter (itemView);
			});

			builder.SetNegativeButton (Resource.String.cancel, delegate {
			});

			// Labels are built in option order, so e.Which indexes the options list directly.
			var options = new string[item.Parameter.getOptions().Count];

			for (var i = 0; i < options.Length; i++) {
				options[i] = item.Parameter.getOptions()[i].getLabel();
			}

			builder.SetSingleChoiceItems (options, idx, delegate(object sender, DialogClickEventArgs e) {
				idx = e.Which;
			});

			builder.Create ().Show ();
		}

		/// <summary>
		/// Parameter bounds override the arguments, and the defaults allow the full int range. A
		/// double value is truncated for display, so 3.7 shows as 3. On OK the value keeps its
		/// original type: an int stays an int, and a double comes back as, say, 3.0.
		/// </summary>
		void ShowNumberDialog (View viewFrom, int minV = int.MinValue, int maxV = Int32.MaxValue)
		{
			NumberPicker picker = new NumberPicker (context);

			picker.MinValue = item.Parameter.getMinimum() != null
				? (int)item.Parameter.getMinimum() 
				: minV;

			picker.MaxValue = item.Parameter.getMaximum() != null
				? (int)item.Parameter.getMaximum() 
				: maxV;

			// Stops the wheel from wrapping from the maximum round to the minimum.
			picker.WrapSelectorWheel = false;
			picker.FocusableInTouchMode = false;

			object obj = item.Parameter.value;
			bool isInteger = obj is int;
			int value = isInteger
				? (int)obj
				: (int)(double)item.Parameter.value;

			picker.Value = value;

			AlertDialog.Builder builder = new AlertDialog.Builder (context);

			builder.SetTitle (item.Title);

			builder.SetPositiveButton (Resource.String.cancel_setup_text, delegate {
				item.Parameter.value = isInteger ? (object)picker.Value : (double)picker.Value;
				ApplyValue ();
				// Refreshes whichever part of the row shows this value.
				if (item.ViewType == PropertyViewType.TextValue) {
					UpdateValue (viewFrom);
				}
				else if (item.ViewType == PropertyViewType.Image) {
					UpdateImageParameter (viewFrom);
				}
			});

			builder.SetNegativeButton (Resource.String.cancel, delegate {
			});

			builder.SetView (picker);

			builder.Create ().Show ();
			picker.FocusableInTouchMode = true;
		}

		/// <summary>
		/// Minimum, maximum, step and value must all be boxed doubles for these casts. Slider
		/// positions map to min + progress * step. With min 0, max 1 and step 0.1, Max is 10.
		/// </summary>
		void ShowSliderDialog (View viewFrom)
		{
			SeekBar slider = new SeekBar (context);

			double minV = (double)item.Parameter.getMinimum ();
			double maxV = (double)item.Parameter.getMaximum ();
			double step = (double)item.Parameter.getStep ();
			double v = (double)item.Parameter.value;

			slider.Max = (int)((maxV - minV) / step);
			// With min 0, value 0.35 and step 0.1 give progress 3.
			slider.Progress = (int)((v - minV) / step);

			// If the slider never moves, v keeps the original value, so OK stores that value even
			// when it lies off the step grid.
			slider.ProgressChanged += (object sender, SeekBar.ProgressChangedEventArgs e) => {
				// The new value is taken from the slider and applied only on the positive button;
				// the value is the minimum plus a multiple of step.
				v = minV + ((SeekBar)sender).Progress * step;
			};

			// The top padding reuses the left padding, and the bottom padding is set to zero.
			slider.SetPadding (slider.PaddingLeft, slider.PaddingLeft, slider.PaddingRight, 0);

			AlertDialog.Builder builder = new AlertDialog.Builder (context);

			builder.SetTitle (item.Title);

			builder.SetPositiveButton (Resource.String.cancel_setup_text, delegate {
				item.Parameter.value = v;
				ApplyValue ();
				UpdateValue (viewFrom);
			});

			builder.SetNegativeButton (Resource.String.cancel, delegate {
			});

			builder.SetView (slider);

			builder.Create ().Show ();
		}

		/// <summary>
		/// lineCount sets the editor's height in lines. The current value must be a string.
		/// </summary>
		void ShowTextDialog (View viewFrom, int lineCount = 1)
		{
			EditText edit = new EditText (context);

			edit.SetLines (lineCount);
			edit.Text = (string)item.Parameter.value;

			AlertDialog.Builder builder = new AlertDialog.Builder (context);

			builder.SetTitle (item.Title);

			builder.SetPositiveButton (Resource.String.cancel_setup_text, delegate {
				item.Parameter.value = edit.Text;
				ApplyValue ();
				UpdateValue (viewFrom);
			});

			builder.SetNegativeButton (Resource.String.cancel, delegate {
			});

			builder.SetView (edit);

			builder.Create ().Show ();
		}

		/// <summary>
		/// The stored value is an RGB uint, shown at full opacity. OK converts the picked color
		/// back to RGB before storing it.
		/// </summary>
		void ShowColorDialog (View viewFrom)
		{
			Android.Graphics.Color color = CanvasGraphics.GetColor ((uint)item.Parameter.value, 1.0);
			ColorPickerDialog dlg = new ColorPickerDialog (context, color);
			dlg.SetButton (((int)DialogButtonType.Negative), context.Resources.GetText (Resource.String.cancel), delegate(object sender, DialogClickEventArgs e) {});
			dlg.SetButton ((int)DialogButtonType.Positive, context.Resources.GetText (Resource.String.cancel_setup_text), delegate(object sender, DialogClickEventArgs e) {
				item.Parameter.value = CanvasGraphics.GetRGB (dlg.Color);
				ApplyValue ();
				UpdateImageParameter (viewFrom);
			});
			dlg.Show ();
		}

		/// <summary>
		/// The numpad is centered inside a wrapping layout. Unlike the other dialogs, OK refreshes
		/// the value text before the editor applies the change.
		/// </summary>
		void ShowMetricDialog (View viewFrom)
		{
			AlertDialog.Builder builder = new AlertDialog.Builder (context);

			builder.SetTitle (item.Title);

			LinearLayout layout = new LinearLayout(context);
			NumpadView numpad = new NumpadView(context);
			numpad.Value = (double)item.Parameter.value;

			layout.SetHorizontalGravity(GravityFlags.CenterHorizontal);
			layout.SetVerticalGravity(GravityFlags.CenterVertical);
			layout.AddView(numpad, new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent));

			builder.SetView (layout);

			builder.SetPositiveButton (Resource.String.cancel_setup_text, delegate {
				item.Parameter.value = numpad.Value;
				UpdateValue (viewFrom);
				ApplyValue ();
			});

			builder.SetNegativeButton (Resource.String.cancel, delegate {
			});

			builder.Create ().Show ();
		}

		/// <summary>
		/// Every committed edit goes through here to the editor.
		/// </summary>
		void ApplyValue ()
		{
			editor.ApplyValue (item);
		}

		Activity context;
		IPropertyItemEditor editor;
		/// <summary>
		/// item, itemView and checkedView hold the most recent GetView binding. Handlers use these
		/// fields rather than the event sender.
		/// </summary>
		ObjectPropertyItem item;
		View itemView;
		CheckedTextView checkedView;
	}

	public enum ObjectPropertyPage {
		Styles,
		Metrics
	}

	internal enum MenuItemViewType {
		Section = 0,
		Item = 1,
		ChildItem = 2
	}

	/// <summary>
	/// Selects the row layout in GetView. TextValue is the fallback for anything that isn't
	/// Section, Switch or Image.
	/// </summary>
	public enum PropertyViewType {
		TextValue,
		Switch,
		Image,
		Section
	}

	/// <summary>
	/// FormatValue produces a row's value text, and ApplyValue receives the item after each
	/// committed edit.
	/// </summary>
	public interface IPropertyItemEditor {
		void ApplyValue (ObjectPropertyItem item);
		string FormatValue (ObjectPropertyItem item);
	}
}
