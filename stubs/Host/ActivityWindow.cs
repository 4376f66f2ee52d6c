// Part of the stand-in host: an activity's window, an action bar above the content. The bar
// shows the title (or the list to choose from), the options menu's action items, and an action
// mode's items while one is open.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace Android.Host
{
	/// <summary>
	/// Builds an activity's window as a vertical layout with a bar above a content frame.
	/// InvalidateOptionsMenu has the activity create and prepare a new options menu. Changes to
	/// that menu or to the current action mode's menu, and starting or finishing a mode, rebuild
	/// the bar through UpdateActionBar. While a mode is open, the bar shows only a Done button, the
	/// mode's title and all of its visible items. Otherwise it shows an optional home button, the
	/// title, an optional navigation list, and the visible menu items marked Always or IfRoom, with
	/// the rest behind an overflow button.
	/// </summary>
	public class ActivityWindow
	{
		public const int ContentId = 16908290;
		public const int OverflowId = 0x01020aaa;
		readonly Activity _activity;
		readonly LinearLayout _bar;
		Menu _options;
		ModeImpl _mode;
		string _shownTitle;

		public ActivityWindow(Activity activity)
		{
			_activity = activity;
			Decor = new LinearLayout(activity) { Orientation = Orientation.Vertical };
			Decor.SetBackgroundColor(Theme.Window);
			_bar = new LinearLayout(activity) { Orientation = Orientation.Horizontal };
			_bar.SetBackgroundColor(Theme.Bar);
			_bar.SetVerticalGravity(GravityFlags.CenterVertical);
			Decor.AddView(_bar, new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, (int)Device.ActionBarHeight));
			Content = new FrameLayout(activity) { Id = ContentId };
			Decor.AddView(Content, new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 0, 1));
			Overlays = new List<Overlay>();
		}

		public Activity Activity { get { return _activity; } }
		public LinearLayout Decor { get; private set; }
		public FrameLayout Content { get; private set; }
		public bool Started { get; set; }
		internal List<Overlay> Overlays { get; private set; }
		internal Menu OptionsMenu { get { return _options; } }
		internal ActionMode Mode { get { return _mode; } }

		public void InvalidateOptionsMenu()
		{
			_options = new Menu(_activity);
			_options.ItemsChanged += (s, e) => UpdateActionBar();
			_activity.OnCreateOptionsMenu(_options);
			_activity.OnPrepareOptionsMenu(_options);
			UpdateActionBar();
		}

		Android.Support.V7.App.ActionBar SupportBar { get { var a = _activity as Android.Support.V7.App.AppCompatActivity; return a == null ? null : a.SupportActionBar; } }

		/// <summary>Rebuilds the bar from the title, the navigation list, the menu and the action mode.</summary>
		public void UpdateActionBar()
		{
			var title = _activity.Title;
			if (title != _shownTitle && Started && Device.TopWindow == this)
				Device.Log.WriteLine("title: " + title);
			_shownTitle = title;
			_bar.RemoveAllViews();
			var d = Device.Density;
			var lp = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.MatchParent);
			if (_mode != null)
			{
				var done = new Button(_activity) { Text = "Done" };
				done.Click += (s, e) => _mode.Finish();
				_bar.AddView(done, lp);
				_bar.AddView(new TextView(_activity) { Text = _mode.Title ?? string.Empty, Gravity = GravityFlags.CenterVertical }, new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.MatchParent, 1));
				AddItems(_mode.Menu as Menu, item => _mode.Callback.OnActionItemClicked(_mode, item), true);
				return;
			}
			var bar = SupportBar;
			if (bar != null && bar.HomeButtonEnabled)
			{
				var home = new Button(_activity) { Text = "<", Id = Android.Resource.Id.Home };
				home.Click += (s, e) => _activity.OnOptionsItemSelected(new Menu(_activity).Add(0, Android.Resource.Id.Home, 0, "Home"));
				_bar.AddView(home, lp);
			}
			var name = new TextView(_activity) { Text = title ?? string.Empty, Gravity = GravityFlags.CenterVertical, TextSize = 18 * d };
			name.SetPadding((int)(12 * d), 0, (int)(12 * d), 0);
			_bar.AddView(name, lp);
			if (bar != null && bar.NavigationMode == Android.Support.V7.App.ActionBar.NavigationModeList && bar.NavigationAdapter != null)
			{
				var spinner = new NavigationSpinner(_activity, bar);
				_bar.AddView(spinner, new LinearLayout.LayoutParams((int)(160 * d), ViewGroup.LayoutParams.MatchParent));
			}
			_bar.AddView(new View(_activity), new LinearLayout.LayoutParams(0, 1, 1));
			if (_options != null)
				AddItems(_options, item => _activity.OnOptionsItemSelected(item), false);
		}

		void AddItems(Menu menu, Action<IMenuItem> select, bool all)
		{
			if (menu == null) return;
			var d = Device.Density;
			var overflow = new List<MenuItem>();
			foreach (var item in menu.Items.Where(i => i.IsVisible))
			{
				if (!all && (item.ShowAsAction & (ShowAsAction.Always | ShowAsAction.IfRoom)) == 0) { overflow.Add(item); continue; }
				var lp = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.MatchParent);
				lp.LeftMargin = (int)(2 * d);
				if (item.ActionView != null)
				{
					if (item.ActionView.Parent is ViewGroup) ((ViewGroup)item.ActionView.Parent).RemoveView(item.ActionView);
					_bar.AddView(item.ActionView, lp);
					continue;
				}
				var button = new Button(_activity) { Text = item.Title ?? string.Empty, Id = item.ItemId, Enabled = item.IsEnabled };
				var it = item;
				button.Click += (s, e) => select(it);
				_bar.AddView(button, lp);
			}
			if (overflow.Count > 0)
			{
				var more = new Button(_activity) { Text = "\u22EE", Id = OverflowId };
				more.Click += (s, e) =>
				{
					var popup = new Menu(_activity);
					foreach (var item in overflow) popup.Add(item.GroupId, item.ItemId, item.Order, item.Title);
					Device.ShowMenu(this, popup, more, picked => select(menu.FindItem(picked.ItemId)), null);
				};
				_bar.AddView(more, new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.MatchParent));
			}
		}

		internal bool ClickModeItem(int id)
		{
			var item = _mode == null ? null : _mode.Menu.FindItem(id);
			if (item == null || !item.IsVisible || !item.IsEnabled) return false;
			_mode.Callback.OnActionItemClicked(_mode, item);
			return true;
		}

		public ActionMode StartActionMode(ActionMode.ICallback callback)
		{
			if (_mode != null) _mode.Finish();
			var mode = new ModeImpl(this, callback);
			if (!callback.OnCreateActionMode(mode, mode.Menu)) return null;
			callback.OnPrepareActionMode(mode, mode.Menu);
			_mode = mode;
			((Menu)mode.Menu).ItemsChanged += (s, e) => { if (_mode == mode) UpdateActionBar(); };
			UpdateActionBar();
			return mode;
		}

		class ModeImpl : ActionMode
		{
			readonly ActivityWindow _window;
			readonly Menu _menu;
			public readonly ActionMode.ICallback Callback;
			bool _finished;

			public ModeImpl(ActivityWindow window, ActionMode.ICallback callback)
			{
				_window = window;
				Callback = callback;
				_menu = new Menu(window._activity);
			}

			public override IMenu Menu { get { return _menu; } }
			public override MenuInflater MenuInflater { get { return new MenuInflater(_window._activity); } }
			public override string Title { get; set; }

			public override void Finish()
			{
				if (_finished) return;
				_finished = true;
				Callback.OnDestroyActionMode(this);
				if (_window._mode == this) _window._mode = null;
				_window.UpdateActionBar();
			}

			public override void Invalidate()
			{
				Callback.OnPrepareActionMode(this, _menu);
				_window.UpdateActionBar();
			}
		}

		/// <summary>The action bar's list (list navigation mode).</summary>
		class NavigationSpinner : Spinner
		{
			readonly Android.Support.V7.App.ActionBar _bar;

			public NavigationSpinner(Context context, Android.Support.V7.App.ActionBar bar) : base(context)
			{
				_bar = bar;
				SetSelection(bar.SelectedNavigationIndex);
				Adapter = bar.NavigationAdapter;
				ItemSelected += (s, e) =>
				{
					// A replaced list, or a choice it has since left, still hears of it from the queue.
					if (Parent != null && e.Position == SelectedItemPosition && e.Position != _bar.SelectedNavigationIndex) _bar.SetSelectedNavigationItem(e.Position);
				};
			}
		}
	}
}
