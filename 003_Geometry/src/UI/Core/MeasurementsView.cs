/*
 * Floating panel that lists measurement categories and their parameter values in a ListView,
 * behind the native measurements view interface. Setting Data rebuilds the list with one section
 * row per category, followed by one value row per parameter. Taps drive a pin-then-close cycle
 * reported through the Pinned and Closed events. Position places the panel through margins in its
 * RelativeLayout parent.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Common.Core;
using Common.Core.UI;
using Geometry.Core.UI;
using Geometry.UI;
using Geometry.UI.Fragments;

namespace Geometry.UI.Core
{
	class MeasurementsView : FrameLayout, INativeMeasurementsView
	{
		public MeasurementsView(Context context, int minWidth) : base(context)
		{
			_width = minWidth;
			SetMinimumWidth (_width);
			_list = new ListView (context);
			_list.Divider = null;
			_list.DividerHeight = 0;
			_list.SetPadding ((int)this.Resources.GetDimension (Resource.Dimension.MeasureFrameMargin), 0, 0, 0);
			_list.SetBackgroundResource (Resource.Drawable.measurements_background);
			_list.ChoiceMode = ChoiceMode.Single;
			// A tap on a panel that can be pinned pins it; a tap on a pinned panel closes it.
			_list.ItemClick += delegate {
				// Pinning clears CanPin and sets CanClose, so the next tap takes the close branch.
				// With both flags false, a tap does nothing.
				if (CanPin) {
					CanPin = false;
					CanClose = true;
					if (Pinned != null) Pinned(this, EventArgs.Empty);
				} else if (CanClose && Closed != null) {
					Closed(this, EventArgs.Empty);
				}
			};

			AddView (_list, new FrameLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent, GravityFlags.Fill));
		}

		public void MoveTo(float x, float y)
		{
			((INativeControl)this).Position = new Geometry.Core.Model.Point ((double)x, (double)y);
		}

		bool INativeControl.Visible {
			get {
				return Visibility == ViewStates.Visible;
			}
			set {
				Visibility = value ? ViewStates.Visible : ViewStates.Invisible;
			}
		}

		Geometry.Core.Model.Point INativeControl.Position {
			get {
				// Reads back the laid-out Left and Top, which lag behind a newly set Position
				// until the next layout pass.
				return new Geometry.Core.Model.Point (Left, Top);
			}
			set {
				// Position is applied as new RelativeLayout margins, so the view is expected to
				// sit in a RelativeLayout. x is clamped so the right edge stays inside the parent:
				// a panel 200 wide at x 700 in an 800-wide parent moves to x 600. y is not
				// clamped.
				var x = (int)value.X;
				var y = (int)value.Y;
				var p = new RelativeLayout.LayoutParams (_width, LayoutParams.WrapContent);
				var realParent = Parent as RelativeLayout;
				if (x + _width > realParent.Width)
					x = realParent.Width - _width;
				p.LeftMargin = x;
				p.TopMargin = y;
				LayoutParameters = p;
			}
		}

		Size INativeControl.Size {
			get {
				return new Size (_width, _height);
			}
			set {
			}
		}
			
		public bool CanPin {
			get; set;
		}
			
		public bool CanClose {
			get; set;
		}

		public bool CanMove {
			get; set;
		}

		public event EventHandler Pinned;

		public event EventHandler Closed;

		private ListView _list;
		private ObjectPropertyListAdapter _listAdapter;
		private int _width, _height;

		MeasurementViewState INativeMeasurementsView.ViewState
		{
			get;
			set;
		}

		private List<CategoryMetaData> _data;
		List<CategoryMetaData> INativeMeasurementsView.Data 
		{
			get { return _data; }
			set 
			{ 
				_data = value; 
				BuildContent ();
			}
		}

		private void BuildContent()
		{
			// A new adapter is built on every Data change, and null data leaves an empty list.
			_listAdapter = new ObjectPropertyListAdapter (Context as Android.App.Activity);
			_listAdapter.ResetItems ();
			if (_data != null) {
				foreach (var category in _data) {
					_listAdapter.AddItem(new ObjectPropertyItem(PropertyViewType.Section, null, null, category.getLabel(), null));

					foreach (var param in category.getParameters()) 
					{
						_listAdapter.AddItem (new ObjectPropertyItem (PropertyViewType.TextValue, null, param, param.getLabel (), param.ValueLabel));
					}
				}
			}

			_list.Adapter = _listAdapter;

		}

	}
}
