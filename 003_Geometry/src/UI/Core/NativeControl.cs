/*
 * Wraps an Android View as an INativeControl, mapping visibility, position and size onto the view.
 * The Position and Size setters each replace the view's layout parameters with RelativeLayout
 * ones, so each overwrites what the other set. Setting Position resets the size to wrap content,
 * and setting Size takes its margins from the view's current coordinates.
 */
using System;
using Geometry.Core.UI;
using Geometry.Core.Model;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;

namespace Geometry.UI.Core
{
	public class NativeControl : INativeControl, IDisposable
	{
        public NativeControl(View view = null)
		{
            View = view;
		}

        public View View { get; protected set; }

        #region INativeControl impl

        public bool Visible
        {
            get
            {
                return (View != null && View.Visibility == ViewStates.Visible);
            }
            set
            {
                // Hiding uses Invisible, so the view keeps its space in the layout. With no view
                // the setter does nothing and Visible reads false.
                if (View != null)
                    View.Visibility = value ? ViewStates.Visible : ViewStates.Invisible;
            }
        }

        Point _position;

        public virtual Point Position
        {
            get
            {
                // The view's coordinates are read once and cached. Later moves of the view that
                // bypass this setter are not reflected.
                if (_position == null)
                    _position = new Point(View.GetX(), View.GetY());
                return _position;
            }
            set
            {
                _position = value;
                // -2 is WrapContent for both width and height.
                var p = new RelativeLayout.LayoutParams(-2, -2);
                p.LeftMargin = (int)value.X;
                p.TopMargin = (int)value.Y;
                View.LayoutParameters = p;
            }
        }

        public virtual Common.Core.UI.Size Size
        {
            get
            {
                // Before the first layout pass Width and Height are 0, so the measured size is
                // used instead.
                if (View.Width != 0 && View.Height != 0)
                    return new Common.Core.UI.Size(View.Width, View.Height);

                return new Common.Core.UI.Size(View.MeasuredWidth, View.MeasuredHeight);
            }
            set
            {
                var p = new RelativeLayout.LayoutParams((int)value.Width, (int)value.Height);
                p.LeftMargin = (int)View.GetX();
                p.TopMargin = (int)View.GetY();
                View.LayoutParameters = p;
            }
        }

        #endregion

        public virtual void Dispose()
        {
        }
    }
}
