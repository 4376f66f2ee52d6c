// The stand-in host: plays the device and the OS's part. It creates the launcher activity and
// drives the lifecycle, starts activities from their Intents and returns their results, shows
// dialogs, popups and toasts above the activity, lays out and draws the screen into a bitmap,
// hands touches to the view under them, and keeps the app's files and preferences in a folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Orientation = Android.Widget.Orientation;
using Path = System.IO.Path;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Host
{
	public struct ScreenPoint
	{
		public int X, Y;
		public ScreenPoint(int x, int y) { X = x; Y = y; }
	}

	/// <summary>Something shown above an activity: a dialog, a popup window, a popup menu or a toast.</summary>
	internal class Overlay
	{
		public object Owner;
		public View Root;
		public Drawable Frame;
		public bool Dims, Modal, Toast;
		public Func<int, int, ScreenPoint> Place;  // from the measured size to the position
		public int WidthSpec, HeightSpec;
		public Action Outside;                      // a touch outside it
		public Action Removed;
		public int X, Y;
		public bool Contains(float x, float y) { return x >= X && y >= Y && x < X + Root.Width && y < Y + Root.Height; }
	}

	public static class Device
	{
		class Record
		{
			public ActivityWindow Window;
			public Activity Caller;
			public int RequestCode = -1;
		}

		static readonly List<Record> _stack = new List<Record>();
		static readonly List<Overlay> _toasts = new List<Overlay>();
		static readonly Dictionary<string, SharedPreferencesFile> _prefs = new Dictionary<string, SharedPreferencesFile>();
		static Thread _main;
		static Overlay _touchOverlay;
		static bool _touchOnActivity;
		static EditText _focus;

		public static TextWriter Log = Console.Out;
		public static int ScreenWidth { get; private set; }
		public static int ScreenHeight { get; private set; }
		public static float Density { get; private set; }
		public static string DataDir { get; private set; }
		public static string AppLabel { get; private set; }
		internal static Application App { get; private set; }
		internal static Resources Resources { get; private set; }
		/// <summary>The app's AndroidManifest.xml, or null where it has none.</summary>
		internal static System.Xml.Linq.XDocument Manifest { get; private set; }
		public static float ActionBarHeight { get { return 48 * Density; } }

		/// <summary>
		/// What an outside app answers to an activity the app starts by action (a picture chooser,
		/// a share sheet). Unset, nothing answers and a started-for-result activity is canceled.
		/// Only a test's own call sets it.
		/// </summary>
		public static Func<Intent, Tuple<Result, Intent>> ExternalActivity;

		/// <summary>Starts the app: creates its launcher activity on a screen of the given size.</summary>
		public static Activity Launch(Type launcher, int width, int height, string dataDir, Intent intent = null)
		{
			End();
			_main = Thread.CurrentThread;
			SynchronizationContext.SetSynchronizationContext(new MainContext());
			ScreenWidth = width;
			ScreenHeight = height;
			// The density is always 1 here, as on a 160 dpi screen, whatever the screen size,
			// where a device reports its own.
			Density = 1f;
			DataDir = Path.GetFullPath(dataDir);
			Directory.CreateDirectory(DataDir);
			_prefs.Clear();
			var metrics = new DisplayMetrics { WidthPixels = width, HeightPixels = height, Density = Density, ScaledDensity = Density, DensityDpi = (int)(160 * Density) };
			var config = new Configuration { Orientation = width >= height ? Android.Content.Res.Orientation.Landscape : Android.Content.Res.Orientation.Portrait };
			Resources = new Resources(new ResourceTable(launcher.Assembly), metrics, config);
			App = new Application();
			AppLabel = AppName(launcher.Assembly);
			var start = intent ?? new Intent(Intent.ActionMain);
			start.Component = launcher;
			Create(start, null, -1);
			Pump(0);
			return TopActivity;
		}

		static string AppName(Assembly app)
		{
			try
			{
				var manifest = Manifest = System.Xml.Linq.XDocument.Load(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(app.Location), "AndroidManifest.xml"));
				var label = (string)manifest.Root.Descendants("application").Select(a => a.Attribute(ResourceTable.AndroidNs + "label")).FirstOrDefault();
				if (label != null && label.StartsWith("@")) return Resources.GetString(Resources.Table.IdOf(label));
				if (label != null) return label;
			}
			catch (IOException) { }
			return app.GetName().Name;
		}

		/// <summary>Ends the run: pauses, saves and destroys every activity, top first.</summary>
		public static void End()
		{
			while (_stack.Count > 0)
			{
				var r = _stack[_stack.Count - 1];
				var a = r.Window.Activity;
				if (r.Window.Started)
				{
					a.PerformPause();
					a.PerformSaveInstanceState(new Bundle());
					a.PerformStop();
					r.Window.Started = false;
				}
				_stack.Remove(r);
				a.PerformDestroy();
				r.Window.Decor.DispatchAttached(false);
			}
			_toasts.Clear();
			_focus = null;
			_framePending = false;
			Looper.Main.Clear();
		}

		public static Activity TopActivity { get { return _stack.Count == 0 ? null : _stack[_stack.Count - 1].Window.Activity; } }
		internal static ActivityWindow TopWindow { get { return _stack.Count == 0 ? null : _stack[_stack.Count - 1].Window; } }

		public static ISharedPreferences DefaultPreferences { get { return Preferences(App == null ? "app" : "default"); } }

		public static ISharedPreferences Preferences(string name)
		{
			SharedPreferencesFile p;
			if (!_prefs.TryGetValue(name, out p))
				_prefs[name] = p = new SharedPreferencesFile(Path.Combine(DataDir, "shared_prefs", name + ".json"));
			return p;
		}

		// --- activities ---

		static void Create(Intent intent, Activity caller, int requestCode)
		{
			var activity = (Activity)Activator.CreateInstance(intent.Component);
			activity.Intent = intent;
			var window = new ActivityWindow(activity);
			activity.Window = window;
			var record = new Record { Window = window, Caller = caller, RequestCode = requestCode };
			_stack.Add(record);
			window.Decor.DispatchAttached(true);
			_creating.Add(activity);
			// Every activity is created with no saved state. The bundles that End and
			// StartActivity save are discarded, and no activity is ever recreated, so OnCreate
			// never gets back what it saved, unlike on Android after a configuration change.
			try { activity.PerformCreate(null); }
			finally { _creating.Remove(activity); }
			if (activity.IsFinishing) { Finish(activity); return; }
			activity.PerformStart();
			window.Started = true;
			activity.PerformResume();
			window.InvalidateOptionsMenu();
			Log.WriteLine("activity: " + intent.Component.Name + (activity.Title != null ? " \"" + activity.Title + "\"" : string.Empty));
		}

		internal static void StartActivity(Context from, Intent intent, int requestCode)
		{
			var caller = from as Activity ?? TopActivity;
			if (intent.Component == null)
			{
				Log.WriteLine("started: " + Describe(intent));
				// With no answer set, an intent without a component is only logged, and a
				// for-result caller gets Canceled at once. Android throws
				// ActivityNotFoundException when no app takes an implicit intent.
				if (ExternalActivity == null)
				{
					if (requestCode >= 0 && caller != null) caller.PerformActivityResult(requestCode, Result.Canceled, null);
					return;
				}
				var answer = ExternalActivity(intent);
				if (requestCode >= 0 && caller != null)
				{
					caller.PerformPause();
					caller.PerformActivityResult(requestCode, answer == null ? Result.Canceled : answer.Item1, answer == null ? null : answer.Item2);
					caller.PerformResume();
				}
				return;
			}
			var callerRecord = _stack.FirstOrDefault(r => r.Window.Activity == caller);
			if (callerRecord != null && callerRecord.Window.Started) caller.PerformPause();
			Create(intent, caller, requestCode);
			if (callerRecord != null && callerRecord.Window.Started && TopActivity != caller)
			{
				caller.PerformSaveInstanceState(new Bundle());
				caller.PerformStop();
				callerRecord.Window.Started = false;
			}
		}

		static string Describe(Intent intent)
		{
			var target = intent;
			object inner;
			if (intent.Action == Intent.ActionChooser && intent.Extras.TryGetValue(Intent.ExtraIntent, out inner)) target = (Intent)inner;
			var text = target.ToString();
			foreach (var e in target.Extras)
				text += " " + e.Key.Replace("android.intent.extra.", "") + "=" + (e.Value is string[] ? string.Join(",", (string[])e.Value) : Convert.ToString(e.Value));
			return text;
		}

		internal static void Finish(Activity activity)
		{
			activity.IsFinishing = true;
			var record = _stack.FirstOrDefault(r => r.Window.Activity == activity);
			if (record == null) return;
			// During OnCreate the finish waits until OnCreate returns.
			if (_creating.Contains(activity)) return;
			if (record.Window.Started) activity.PerformPause();
			_stack.Remove(record);
			Log.WriteLine("finished: " + activity.GetType().Name);
			var caller = record.Caller;
			var callerRecord = _stack.FirstOrDefault(r => r.Window.Activity == caller);
			if (caller != null && record.RequestCode >= 0)
				caller.PerformActivityResult(record.RequestCode, activity.ResultCode, activity.ResultData);
			if (callerRecord != null && _stack[_stack.Count - 1] == callerRecord && !callerRecord.Window.Started)
			{
				caller.PerformStart();
				callerRecord.Window.Started = true;
				caller.PerformResume();
				callerRecord.Window.UpdateActionBar();
			}
			if (record.Window.Started)
			{
				activity.PerformStop();
				record.Window.Started = false;
			}
			activity.PerformDestroy();
			record.Window.Decor.DispatchAttached(false);
			if (_stack.Count == 0) Log.WriteLine("app closed");
		}

		static readonly HashSet<Activity> _creating = new HashSet<Activity>();

		// --- the main thread ---

		class MainContext : SynchronizationContext
		{
			public override void Post(SendOrPostCallback d, object state) { Looper.Main.Post(() => d(state), 0); }
		}

		internal static void RunOnUiThread(Action action)
		{
			if (Thread.CurrentThread == _main) action();
			else Looper.Main.Post(action, 0);
		}

		/// <summary>Lets time pass: runs what the main thread has queued for that long.</summary>
		public static void Pump(long millis) { Looper.Main.RunFor(millis); }

		/// <summary>Waits for real time (the app's timers run in it) while the main thread runs its queue.</summary>
		public static void Wait(int millis)
		{
			var end = Environment.TickCount + millis;
			while (Environment.TickCount < end)
			{
				Thread.Sleep(10);
				Pump(10);
			}
		}

		static bool _framePending;
		static Canvas _frame;

		/// <summary>A view asks to be drawn again: the next frame draws the screen, as the display does.</summary>
		internal static void Invalidate()
		{
			if (_framePending || _main == null) return;
			_framePending = true;
			Looper.Main.Post(DrawFrame, 16);
		}

		static void DrawFrame()
		{
			_framePending = false;
			if (_frame == null || _frame.Width != ScreenWidth || _frame.Height != ScreenHeight)
				_frame = new Canvas(Bitmap.CreateBitmap(ScreenWidth, ScreenHeight, Bitmap.Config.Argb8888));
			Draw(_frame);
		}

		// --- windows above the activity ---

		static List<Overlay> Overlays { get { var w = TopWindow; return w == null ? new List<Overlay>() : w.Overlays; } }

		static IEnumerable<Overlay> AllOverlays { get { return Overlays.Concat(_toasts); } }

		internal static bool IsShowing(object owner) { return AllOverlays.Any(o => o.Owner == owner); }

		internal static bool Remove(object owner)
		{
			bool removed = false;
			foreach (var w in _stack.Select(r => r.Window.Overlays).Concat(new[] { _toasts }))
				foreach (var o in w.Where(o => o.Owner == owner).ToArray())
				{
					w.Remove(o);
					o.Root.DispatchAttached(false);
					if (o.Root.Parent is ViewGroup) ((ViewGroup)o.Root.Parent).RemoveView(o.Root);
					if (_touchOverlay == o) _touchOverlay = null;
					if (o.Removed != null) o.Removed();
					removed = true;
				}
			return removed;
		}

		static void Show(Overlay o)
		{
			if (o.Root.Parent is ViewGroup) ((ViewGroup)o.Root.Parent).RemoveView(o.Root);
			(o.Toast ? _toasts : Overlays).Add(o);
			o.Root.DispatchAttached(true);
		}

		static int Spec(int size, int max)
		{
			if (size >= 0) return View.MeasureSpec.MakeMeasureSpec(size, MeasureSpecMode.Exactly);
			if (size == ViewGroup.LayoutParams.MatchParent) return View.MeasureSpec.MakeMeasureSpec(max, MeasureSpecMode.Exactly);
			return View.MeasureSpec.MakeMeasureSpec(max, MeasureSpecMode.AtMost);
		}

		internal static void ShowDialog(Dialog dialog, View content)
		{
			if (content == null) return;
			var margin = (int)(32 * Density);
			var o = new Overlay
			{
				Owner = dialog, Root = content, Dims = true, Modal = true,
				Frame = new FrameDrawable(Theme.Window, Theme.Border),
				WidthSpec = View.MeasureSpec.MakeMeasureSpec(Math.Min(ScreenWidth - 2 * margin, (int)(560 * Density)), MeasureSpecMode.Exactly),
				HeightSpec = View.MeasureSpec.MakeMeasureSpec(ScreenHeight - 2 * margin, MeasureSpecMode.AtMost),
				Place = (w, h) => new ScreenPoint((ScreenWidth - w) / 2, (ScreenHeight - h) / 2),
				Outside = () => { if (dialog.Cancelable) dialog.Cancel(); },
			};
			Show(o);
			var alert = dialog as AlertDialog;
			Log.WriteLine("dialog: " + string.Join(" | ", new[] { dialog.Title, alert != null ? alert.Message : null }.Where(t => !string.IsNullOrEmpty(t)))
				+ " [" + string.Join(", ", Texts(content).Where(t => t.Item1 is Button).Select(t => t.Item2)) + "]");
		}

		internal static void ShowPopup(PopupWindow popup, int x, int y, bool dropDown)
		{
			ShowPopup(popup, (w, h) => new ScreenPoint(Math.Max(0, Math.Min(x, ScreenWidth - w)), y + h > ScreenHeight && dropDown ? Math.Max(0, y - h) : Math.Max(0, Math.Min(y, ScreenHeight - h))));
		}

		internal static void ShowPopupAt(PopupWindow popup, View parent, GravityFlags gravity, int x, int y)
		{
			ShowPopup(popup, (w, h) =>
			{
				int hg = (int)gravity & 7, vg = (int)gravity & 0x70;
				int px = hg == ((int)GravityFlags.Left & 7) ? x : hg == ((int)GravityFlags.Right & 7) ? ScreenWidth - w - x : (ScreenWidth - w) / 2 + x;
				int py = vg == (int)GravityFlags.Top ? y : vg == (int)GravityFlags.Bottom ? ScreenHeight - h - y : (ScreenHeight - h) / 2 + y;
				// A popup is kept on the screen, as Android clips popup windows to it.
				return new ScreenPoint(Math.Max(0, Math.Min(px, ScreenWidth - w)), Math.Max(0, Math.Min(py, ScreenHeight - h)));
			});
		}

		static void ShowPopup(PopupWindow popup, Func<int, int, ScreenPoint> place)
		{
			if (popup.ContentView == null || IsShowing(popup)) return;
			var o = new Overlay
			{
				Owner = popup, Root = popup.ContentView, Frame = popup.BackgroundDrawable, Place = place,
				WidthSpec = Spec(popup.Width, ScreenWidth), HeightSpec = Spec(popup.Height, ScreenHeight),
				Modal = popup.Focusable,
				Outside = () => { if (popup.Focusable || popup.OutsideTouchable) popup.Dismiss(); },
			};
			Show(o);
			Log.WriteLine("popup: " + popup.GetType().Name);
		}

		internal static void ShowMenu(object owner, Menu menu, View anchor, Action<IMenuItem> pick, Action dismissed)
		{
			var items = menu.Items.Where(i => i.IsVisible).ToList();
			var context = anchor != null ? anchor.Context : (Context)TopActivity;
			var list = new LinearLayout(context) { Orientation = Orientation.Vertical };
			foreach (var item in items)
			{
				var row = new TextView(context) { Text = item.Title ?? string.Empty, Id = item.ItemId, Clickable = true, Enabled = item.IsEnabled };
				row.SetPadding((int)(16 * Density), (int)(12 * Density), (int)(24 * Density), (int)(12 * Density));
				var it = item;
				row.Click += (s, e) => { Remove(owner); if (pick != null) pick(it); };
				list.AddView(row, new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));
			}
			Remove(owner);
			Show(new Overlay
			{
				Owner = owner, Root = list, Frame = new FrameDrawable(Theme.Window, Theme.Border), Modal = true,
				WidthSpec = View.MeasureSpec.MakeMeasureSpec(ScreenWidth, MeasureSpecMode.AtMost), HeightSpec = View.MeasureSpec.MakeMeasureSpec(ScreenHeight, MeasureSpecMode.AtMost),
				// The menu follows its anchor when the anchor is laid out again, as Android's menu popup does.
				Place = (w, h) =>
				{
					var at = anchor != null ? LocationOnScreen(anchor) : new ScreenPoint(0, 0);
					int anchorHeight = anchor != null ? anchor.Height : 0;
					return new ScreenPoint(Math.Max(0, Math.Min(at.X, ScreenWidth - w)), at.Y + anchorHeight + h > ScreenHeight ? Math.Max(0, at.Y - h) : at.Y + anchorHeight);
				},
				Outside = () => Remove(owner),
				Removed = dismissed,
			});
			Log.WriteLine("menu: " + string.Join(", ", items.Select(i => i.Title)));
		}

		internal static void ShowChoice(Spinner spinner, List<View> items, Action<int> chosen)
		{
			var list = new LinearLayout(spinner.Context) { Orientation = Orientation.Vertical };
			for (int i = 0; i < items.Count; i++)
			{
				int position = i;
				var row = new FrameLayout(spinner.Context) { Clickable = true };
				row.AddView(items[i], new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));
				row.Click += (s, e) => { Remove(spinner); chosen(position); };
				list.AddView(row, new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));
			}
			var at = LocationOnScreen(spinner);
			int width = spinner.Width;
			Show(new Overlay
			{
				Owner = spinner, Root = list, Frame = new FrameDrawable(Theme.Window, Theme.Border), Modal = true,
				WidthSpec = View.MeasureSpec.MakeMeasureSpec(Math.Max(width, (int)(120 * Density)), MeasureSpecMode.Exactly), HeightSpec = View.MeasureSpec.MakeMeasureSpec(ScreenHeight, MeasureSpecMode.AtMost),
				Place = (w, h) => new ScreenPoint(Math.Max(0, Math.Min(at.X, ScreenWidth - w)), Math.Max(0, Math.Min(at.Y + spinner.Height, ScreenHeight - h))),
				Outside = () => Remove(spinner),
			});
		}

		internal static void ShowToast(Toast toast)
		{
			var context = (Context)TopActivity ?? App;
			var text = new TextView(context) { Text = toast.Text ?? string.Empty, Gravity = GravityFlags.Center };
			text.SetTextColor(Color.White);
			text.SetPadding((int)(16 * Density), (int)(10 * Density), (int)(16 * Density), (int)(10 * Density));
			text.SetBackgroundColor(Color.Argb(220, 60, 60, 60));
			Remove(toast);
			Show(new Overlay
			{
				Owner = toast, Root = text, Toast = true,
				WidthSpec = View.MeasureSpec.MakeMeasureSpec(ScreenWidth * 3 / 4, MeasureSpecMode.AtMost), HeightSpec = View.MeasureSpec.MakeMeasureSpec(ScreenHeight / 2, MeasureSpecMode.AtMost),
				Place = (w, h) =>
				{
					var g = toast.Gravity;
					int vg = (int)g & 0x70;
					int y = vg == (int)GravityFlags.Top ? toast.YOffset : vg == (int)GravityFlags.CenterVertical ? (ScreenHeight - h) / 2 + toast.YOffset : ScreenHeight - h - (toast.YOffset > 0 ? toast.YOffset : (int)(64 * Density));
					return new ScreenPoint((ScreenWidth - w) / 2 + toast.XOffset, y);
				},
			});
			Log.WriteLine("toast: " + toast.Text);
			Looper.Main.Post(() => Remove(toast), toast.Duration == ToastLength.Long ? 3500 : 2000);
		}

		internal static void Focus(EditText edit) { _focus = edit; }

		// --- measuring, drawing ---

		/// <summary>Measures and lays out the activity's window and everything above it.</summary>
		public static void Layout()
		{
			var w = TopWindow;
			if (w != null)
			{
				w.Decor.Measure(View.MeasureSpec.MakeMeasureSpec(ScreenWidth, MeasureSpecMode.Exactly), View.MeasureSpec.MakeMeasureSpec(ScreenHeight, MeasureSpecMode.Exactly));
				w.Decor.Layout(0, 0, ScreenWidth, ScreenHeight);
			}
			foreach (var o in AllOverlays.ToArray())
			{
				o.Root.Measure(o.WidthSpec, o.HeightSpec);
				var p = o.Place(o.Root.MeasuredWidth, o.Root.MeasuredHeight);
				o.X = p.X; o.Y = p.Y;
				o.Root.Layout(0, 0, o.Root.MeasuredWidth, o.Root.MeasuredHeight);
			}
		}

		/// <summary>The screen as a picture: the activity, then dialogs, popups and toasts.</summary>
		public static Bitmap Screen()
		{
			var bitmap = Bitmap.CreateBitmap(ScreenWidth, ScreenHeight, Bitmap.Config.Argb8888);
			Draw(new Canvas(bitmap));
			return bitmap;
		}

		static void Draw(Canvas canvas)
		{
			Layout();
			canvas.DrawColor(Color.Black);
			var w = TopWindow;
			if (w != null) w.Decor.Draw(canvas);
			foreach (var o in AllOverlays.ToArray())
			{
				if (o.Dims) canvas.DrawColor(Color.Argb(150, 0, 0, 0));
				canvas.Save();
				canvas.Translate(o.X, o.Y);
				if (o.Frame != null)
				{
					o.Frame.SetBounds(0, 0, o.Root.Width, o.Root.Height);
					o.Frame.Draw(canvas);
				}
				o.Root.Draw(canvas);
				canvas.Restore();
			}
		}

		public static void Shot(string file)
		{
			using (var stream = File.Create(file))
				Screen().Compress(Bitmap.CompressFormat.Png, 100, stream);
		}

		internal static ScreenPoint LocationOnScreen(View view)
		{
			float x = 0, y = 0;
			View v = view;
			while (v != null)
			{
				x += v.Left + v.TranslationX;
				y += v.Top + v.TranslationY;
				var parent = v.Parent as View;
				if (parent == null)
				{
					var o = AllOverlays.FirstOrDefault(ov => ov.Root == v);
					if (o != null) { x += o.X; y += o.Y; }
				}
				v = parent;
			}
			return new ScreenPoint((int)x, (int)y);
		}

		// --- touch ---

		/// <summary>Hands one touch event (screen coordinates) to the window under it.</summary>
		public static void Touch(MotionEventActions action, float x, float y)
		{
			// As on a device, the screen under the finger has been drawn (the app hit-tests what it drew).
			if (action == MotionEventActions.Down) DrawFrame(); else Layout();
			var e = new MotionEvent(action, 0, new[] { 0 }, new[] { x }, new[] { y });
			if (action == MotionEventActions.Down)
			{
				_touchOverlay = null;
				_touchOnActivity = false;
				foreach (var o in AllOverlays.Where(o => !o.Toast).Reverse().ToArray())
				{
					if (o.Contains(x, y)) { _touchOverlay = o; break; }
					if (o.Outside != null) o.Outside();
					if (o.Modal) return;
				}
				if (_touchOverlay == null) _touchOnActivity = TopWindow != null;
			}
			if (_touchOverlay != null)
				_touchOverlay.Root.DispatchTouchEvent(e.Offset(-_touchOverlay.X, -_touchOverlay.Y));
			else if (_touchOnActivity && TopWindow != null)
				TopWindow.Decor.DispatchTouchEvent(e);
			if (action == MotionEventActions.Up || action == MotionEventActions.Cancel)
			{
				_touchOverlay = null;
				_touchOnActivity = false;
			}
		}

		/// <summary>The deepest clickable view under a point of a view (its own coordinates).</summary>
		internal static View ClickableAt(View view, float x, float y)
		{
			var g = view as ViewGroup;
			if (g != null)
				for (int i = g.ChildCount - 1; i >= 0; i--)
				{
					var c = g.GetChildAt(i);
					if (c.Visibility != ViewStates.Visible) continue;
					if (x >= c.Left && x < c.Right && y >= c.Top && y < c.Bottom)
					{
						var hit = ClickableAt(c, x - c.Left, y - c.Top);
						if (hit != null) return hit;
					}
				}
			return view.Clickable && !(view is AdapterView) ? view : null;
		}

		// --- what a person sees and does ---

		/// <summary>Every shown view with its window's offset, topmost window first.</summary>
		internal static IEnumerable<View> ShownViews()
		{
			Layout();
			foreach (var o in AllOverlays.Where(o => !o.Toast).Reverse().ToArray())
				foreach (var v in Walk(o.Root)) yield return v;
			if (TopWindow != null)
				foreach (var v in Walk(TopWindow.Decor)) yield return v;
		}

		static IEnumerable<View> Walk(View v)
		{
			if (v.Visibility != ViewStates.Visible) yield break;
			yield return v;
			var g = v as ViewGroup;
			if (g != null)
				for (int i = g.ChildCount - 1; i >= 0; i--)
					foreach (var c in Walk(g.GetChildAt(i))) yield return c;
		}

		static IEnumerable<Tuple<View, string>> Texts(View root)
		{
			foreach (var v in Walk(root))
				if (!string.IsNullOrEmpty(v.VisibleText)) yield return Tuple.Create(v, v.VisibleText);
		}

		/// <summary>The view a person would mean by a text or by @id/name, or null.</summary>
		public static View Find(string target)
		{
			var views = ShownViews().ToList();
			if (target.StartsWith("@id/") || target.StartsWith("@+id/") || target.StartsWith("@android:id/"))
			{
				int id;
				if (!int.TryParse(target.Substring(target.IndexOf('/') + 1), out id)) id = Resources.Table.IdOf(target);
				return views.FirstOrDefault(v => v.Id == id && id != 0);
			}
			return views.FirstOrDefault(v => v.VisibleText == target)
				?? views.FirstOrDefault(v => v.VisibleText != null && v.VisibleText.Trim().Equals(target.Trim(), StringComparison.OrdinalIgnoreCase));
		}

		public static void Tap(float x, float y)
		{
			Touch(MotionEventActions.Down, x, y);
			Touch(MotionEventActions.Up, x, y);
		}

		public static void LongTap(float x, float y)
		{
			Touch(MotionEventActions.Down, x, y);
			Wait(1600);
			Touch(MotionEventActions.Up, x, y);
		}

		/// <summary>A drag: a press that the app holds long enough to take as a drag, moves, a lift.</summary>
		public static void Drag(float x1, float y1, float x2, float y2, int steps = 10)
		{
			Touch(MotionEventActions.Down, x1, y1);
			Wait(600);
			steps = Math.Max(1, steps);
			for (int i = 1; i <= steps; i++)
				Touch(MotionEventActions.Move, x1 + (x2 - x1) * i / steps, y1 + (y2 - y1) * i / steps);
			Touch(MotionEventActions.Up, x2, y2);
		}

		/// <summary>Taps the middle of a view; a row of a list is scrolled into sight first.</summary>
		public static bool Click(string target)
		{
			var view = Find(target);
			if (view == null) return false;
			for (var p = view.Parent as View; p != null; p = p.Parent as View)
				if (p is AbsListView)
				{
					var row = view;
					while (row.Parent != p) row = (View)row.Parent;
					((AbsListView)p).ScrollToChild(row);
				}
			Layout();
			var at = LocationOnScreen(view);
			Tap(at.X + view.Width / 2f, at.Y + view.Height / 2f);
			return true;
		}

		/// <summary>Picks a menu item by its id's name: in a shown menu, the action mode or the options menu.</summary>
		public static bool Menu(string name)
		{
			var id = Resources.Table.IdOf("@id/" + name);
			if (id == 0) id = Resources.Table.IdOf("@android:id/" + name);
			if (id == 0) return false;
			var shown = ShownViews().FirstOrDefault(v => v.Id == id);
			if (shown != null && shown.Clickable)
			{
				var at = LocationOnScreen(shown);
				Tap(at.X + shown.Width / 2f, at.Y + shown.Height / 2f);
				return true;
			}
			var w = TopWindow;
			if (w == null) return false;
			if (w.Mode != null)
				return w.ClickModeItem(id);
			if (w.OptionsMenu != null)
			{
				var item = w.OptionsMenu.FindItem(id);
				if (item != null && item.IsVisible && item.IsEnabled)
				{
					w.Activity.OnOptionsItemSelected(item);
					return true;
				}
			}
			return false;
		}

		/// <summary>Puts text into the focused field (or the first field shown) in place of its text.</summary>
		public static bool Type(string text)
		{
			var views = ShownViews().ToList();
			var field = _focus != null && views.Contains(_focus) ? _focus : views.OfType<EditText>().FirstOrDefault();
			if (field == null) return false;
			// The text replaces the field's text at once, without the key or input events a
			// keyboard would send on a device.
			field.Text = text;
			_focus = field;
			return true;
		}

		/// <summary>The back key: closes what is shown on top, an action mode, or goes back in the activity.</summary>
		public static void Back()
		{
			var top = Overlays.LastOrDefault();
			if (top != null)
			{
				var dialog = top.Owner as Dialog;
				if (dialog != null) { if (dialog.Cancelable) dialog.Cancel(); return; }
				var popup = top.Owner as PopupWindow;
				if (popup != null) { popup.Dismiss(); return; }
				Remove(top.Owner);
				return;
			}
			var w = TopWindow;
			if (w == null) return;
			if (w.Mode != null) { w.Mode.Finish(); return; }
			w.Activity.OnBackPressed();
		}

		/// <summary>The shown view tree: class, id name, text and bounds on the screen.</summary>
		public static string Dump()
		{
			Layout();
			var sb = new System.Text.StringBuilder();
			if (TopWindow != null) DumpView(sb, TopWindow.Decor, 0);
			foreach (var o in AllOverlays)
			{
				sb.AppendLine((o.Toast ? "toast" : o.Owner.GetType().Name) + ":");
				DumpView(sb, o.Root, 1);
			}
			return sb.ToString();
		}

		static void DumpView(System.Text.StringBuilder sb, View v, int depth)
		{
			if (v.Visibility != ViewStates.Visible) return;
			var at = LocationOnScreen(v);
			var name = v.Id != 0 ? Resources.Table.IdName(v.Id) ?? v.Id.ToString() : null;
			sb.Append(new string(' ', depth * 2)).Append(v.GetType().Name);
			if (name != null) sb.Append(" @id/").Append(name.Replace("android:", ""));
			if (!string.IsNullOrEmpty(v.VisibleText)) sb.Append(" \"").Append(v.VisibleText.Replace("\n", "\\n")).Append('"');
			var check = v as ICheckable;
			if (check != null && check.Checked) sb.Append(" checked");
			sb.AppendFormat(" [{0},{1},{2},{3}]", at.X, at.Y, at.X + v.Width, at.Y + v.Height).AppendLine();
			var g = v as ViewGroup;
			if (g != null)
				for (int i = 0; i < g.ChildCount; i++) DumpView(sb, g.GetChildAt(i), depth + 1);
		}
	}
}
