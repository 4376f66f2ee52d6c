// Stand-in for Android.App.Dialog, AlertDialog and ProgressDialog of Mono.Android: the host shows
// a dialog as a plain panel (title, message or view, list, buttons) above the activity.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Host;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
	public class Dialog : Java.Lang.Object, IDialogInterface
	{
		View _content;

		public Dialog(Context context) { Context = context; Cancelable = true; }

		public Context Context { get; private set; }
		public string Title { get; private set; }
		public bool IsShowing { get { return Device.IsShowing(this); } }
		internal bool Cancelable { get; private set; }
		bool _created;

		public event EventHandler DismissEvent;
		public event EventHandler CancelEvent;

		protected virtual void OnCreate(Bundle savedInstanceState) { }

		public void SetTitle(int titleId) { SetTitle(Context.Resources.GetString(titleId)); }
		public virtual void SetTitle(string title) { Title = title; }
		public void SetContentView(View view) { _content = view; }
		public void SetCancelable(bool flag) { Cancelable = flag; }

		/// <summary>The panel the host shows.</summary>
		internal virtual View BuildView() { return _content; }

		public void Show()
		{
			if (IsShowing) return;
			if (!_created) { _created = true; OnCreate(null); }
			Device.ShowDialog(this, BuildView());
		}

		/// <summary>
		/// Takes the panel away like Dismiss but raises no DismissEvent; Android's Hide only hides
		/// the window and keeps the dialog.
		/// </summary>
		public void Hide() { Device.Remove(this); }

		public void Dismiss()
		{
			if (Device.Remove(this) && DismissEvent != null)
				DismissEvent(this, EventArgs.Empty);
		}

		public void Cancel()
		{
			if (!IsShowing) return;
			if (CancelEvent != null) CancelEvent(this, EventArgs.Empty);
			Dismiss();
		}
	}

	public class AlertDialog : Dialog
	{
		readonly Dictionary<int, Tuple<string, EventHandler<DialogClickEventArgs>>> _buttons = new Dictionary<int, Tuple<string, EventHandler<DialogClickEventArgs>>>();
		View _view;
		string _message;
		string[] _items;
		int _checkedItem = -1;
		EventHandler<DialogClickEventArgs> _itemHandler;

		protected AlertDialog(Context context) : base(context) { }
		internal AlertDialog(Context context, bool internalUse) : base(context) { }

		public void SetView(View view) { _view = view; }
		public void SetMessage(string message) { _message = message; }
		public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler) { _buttons[whichButton] = Tuple.Create(text, handler); }
		public void SetButton(DialogButtonType whichButton, string text, EventHandler<DialogClickEventArgs> handler) { SetButton((int)whichButton, text, handler); }

		internal void SetItems(string[] items, int checkedItem, EventHandler<DialogClickEventArgs> handler)
		{
			_items = items; _checkedItem = checkedItem; _itemHandler = handler;
		}

		internal string Message { get { return _message; } }

		internal override View BuildView()
		{
			var d = Context.Resources.DisplayMetrics.Density;
			var panel = new LinearLayout(Context) { Orientation = Orientation.Vertical };
			panel.SetPadding((int)(16 * d), (int)(12 * d), (int)(16 * d), (int)(8 * d));
			if (Title != null)
			{
				var title = new TextView(Context) { Text = Title, TextSize = 20 * d };
				title.SetPadding(0, 0, 0, (int)(8 * d));
				panel.AddView(title);
			}
			if (_message != null)
			{
				var message = new TextView(Context) { Text = _message };
				message.SetPadding(0, (int)(4 * d), 0, (int)(12 * d));
				panel.AddView(message);
			}
			if (_items != null)
				for (int i = 0; i < _items.Length; i++)
				{
					var item = new CheckedTextView(Context) { Text = _items[i], CheckMark = _checkedItem >= -1 ? CheckedTextView.Mark.Radio : CheckedTextView.Mark.None, Checked = i == _checkedItem };
					item.SetPadding(0, (int)(10 * d), 0, (int)(10 * d));
					int which = i;
					// Picking an item never closes the panel here; Android dismisses a plain item
					// list on a pick and keeps only a single-choice list open.
					item.Click += (sender, e) =>
					{
						_checkedItem = which;
						if (_itemHandler != null) _itemHandler(this, new DialogClickEventArgs(which));
					};
					panel.AddView(item);
				}
			if (_view != null)
			{
				if (_view.Parent is ViewGroup) ((ViewGroup)_view.Parent).RemoveView(_view);
				panel.AddView(_view, new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));
			}
			if (_buttons.Count > 0)
			{
				var row = new LinearLayout(Context) { Orientation = Orientation.Horizontal };
				row.SetHorizontalGravity(GravityFlags.Right);
				foreach (var which in new[] { (int)DialogButtonType.Neutral, (int)DialogButtonType.Negative, (int)DialogButtonType.Positive })
				{
					Tuple<string, EventHandler<DialogClickEventArgs>> b;
					if (!_buttons.TryGetValue(which, out b)) continue;
					var button = new Button(Context) { Text = b.Item1 };
					int w = which;
					// The panel is dismissed, raising DismissEvent, before the button's handler
					// runs; Android calls the handler first and dismisses afterwards.
					button.Click += (sender, e) =>
					{
						Dismiss();
						if (b.Item2 != null) b.Item2(this, new DialogClickEventArgs(w));
					};
					var lp = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
					lp.LeftMargin = (int)(8 * d);
					row.AddView(button, lp);
				}
				var rowLp = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
				rowLp.TopMargin = (int)(8 * d);
				panel.AddView(row, rowLp);
			}
			return panel;
		}
	}

	public enum ProgressDialogStyle { Spinner = 0, Horizontal = 1 }

	public class ProgressDialog : AlertDialog
	{
		public ProgressDialog(Context context) : base(context) { }
		/// <summary>
		/// The style is ignored and no spinner or bar is shown, unlike Android, which draws the
		/// chosen indicator.
		/// </summary>
		public void SetProgressStyle(ProgressDialogStyle style) { }
	}
}
