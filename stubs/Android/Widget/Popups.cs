// Stand-in for Android.Widget's PopupWindow, PopupMenu and Toast of Mono.Android: the host shows
// them above the activity and takes them away again.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Host;
using Android.Views;

namespace Android.Widget
{
	public class PopupWindow : Java.Lang.Object
	{
		public PopupWindow(View contentView, int width, int height)
		{
			ContentView = contentView;
			Width = width;
			Height = height;
		}

		public PopupWindow(Context context) { }

		public View ContentView { get; set; }
		public int Width { get; set; }
		public int Height { get; set; }
		public bool Focusable { get; set; }
		public bool OutsideTouchable { get; set; }
		public bool IsShowing { get { return Device.IsShowing(this); } }
		internal Drawable BackgroundDrawable { get; private set; }

		public event EventHandler DismissEvent;

		public void SetBackgroundDrawable(Drawable background) { BackgroundDrawable = background; }

		public void ShowAsDropDown(View anchor) { ShowAsDropDown(anchor, 0, 0); }

		public void ShowAsDropDown(View anchor, int xoff, int yoff)
		{
			var p = Device.LocationOnScreen(anchor);
			Device.ShowPopup(this, p.X + xoff, p.Y + anchor.Height + yoff, true);
		}

		public void ShowAtLocation(View parent, GravityFlags gravity, int x, int y)
		{
			Device.ShowPopupAt(this, parent, gravity, x, y);
		}

		public void Dismiss()
		{
			if (Device.Remove(this) && DismissEvent != null)
				DismissEvent(this, EventArgs.Empty);
		}
	}

	public class PopupMenu : Java.Lang.Object
	{
		readonly Context _context;
		readonly View _anchor;

		public PopupMenu(Context context, View anchor)
		{
			_context = context;
			_anchor = anchor;
			Menu = new Menu(context);
		}

		public IMenu Menu { get; private set; }
		public MenuInflater MenuInflater { get { return new MenuInflater(_context); } }

		public class MenuItemClickEventArgs : EventArgs
		{
			public MenuItemClickEventArgs(bool handled, IMenuItem item) { Handled = handled; Item = item; }
			public bool Handled { get; set; }
			public IMenuItem Item { get; private set; }
		}

		public class DismissEventArgs : EventArgs
		{
			public DismissEventArgs(PopupMenu menu) { Menu = menu; }
			public PopupMenu Menu { get; private set; }
		}

		public event EventHandler<MenuItemClickEventArgs> MenuItemClick;
		public event EventHandler<DismissEventArgs> DismissEvent;

		public void Show() { Device.ShowMenu(this, (Menu)Menu, _anchor, Pick, OnDismissed); }

		public void Dismiss() { Device.Remove(this); }

		void Pick(IMenuItem item)
		{
			if (MenuItemClick != null) MenuItemClick(this, new MenuItemClickEventArgs(true, item));
		}

		void OnDismissed()
		{
			if (DismissEvent != null) DismissEvent(this, new DismissEventArgs(this));
		}
	}

	public enum ToastLength { Short = 0, Long = 1 }

	public class Toast : Java.Lang.Object
	{
		readonly Context _context;

		Toast(Context context, string text, ToastLength duration)
		{
			_context = context;
			Text = text;
			Duration = duration;
			Gravity = GravityFlags.Bottom | GravityFlags.CenterHorizontal;
		}

		public string Text { get; private set; }
		public ToastLength Duration { get; set; }
		internal GravityFlags Gravity { get; private set; }
		internal int XOffset { get; private set; }
		internal int YOffset { get; private set; }

		public static Toast MakeText(Context context, string text, ToastLength duration) { return new Toast(context, text, duration); }
		public static Toast MakeText(Context context, int resId, ToastLength duration) { return new Toast(context, context.Resources.GetString(resId), duration); }

		public void SetGravity(GravityFlags gravity, int xOffset, int yOffset) { Gravity = gravity; XOffset = xOffset; YOffset = yOffset; }
		public void Show() { Device.ShowToast(this); }
		public void Cancel() { Device.Remove(this); }
	}
}
