// Stand-in for Android.Preferences of Mono.Android: preference screens read from the app's XML,
// shown as a list of rows; each row edits its key in the default shared preferences.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Orientation = Android.Widget.Orientation;
using Android.Host;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Preferences
{
	public class Preference : Java.Lang.Object
	{
		/// <summary>A value handed around as a Java object.</summary>
		internal sealed class Boxed : Java.Lang.Object
		{
			public readonly object Value;
			public Boxed(object value) { Value = value; }
		}

		string _summary;
		Java.Lang.Object _defaultValue;

		public Preference(Context context) { Context = context; }

		public Preference(Context context, IAttributeSet attrs) : this(context)
		{
			var a = attrs as AttributeSet;
			if (a == null) return;
			Key = a.GetAttributeValue("key");
			Title = a.String("title");
			_summary = a.String("summary");
			if (a.Has("defaultValue"))
				_defaultValue = OnGetDefaultValue(new TypedArray(a.Table.Resolve(a.GetAttributeValue("defaultValue"))), 0);
		}

		public Preference(IntPtr javaReference, JniHandleOwnership transfer) { Context = Device.App; }

		public Context Context { get; private set; }
		public string Key { get; set; }
		public string Title { get; set; }
		public virtual string Summary { get { return _summary; } set { _summary = value; Device.Invalidate(); } }
		public ISharedPreferences SharedPreferences { get { return PreferenceManager.GetDefaultSharedPreferences(Context); } }
		/// <summary>
		/// Only the key is checked in this stub; Android also needs the preference to be persistent
		/// and attached to a preference manager.
		/// </summary>
		public bool ShouldPersist() { return !string.IsNullOrEmpty(Key); }

		protected virtual Java.Lang.Object OnGetDefaultValue(TypedArray a, int index) { return null; }
		protected virtual void OnSetInitialValue(bool restorePersistedValue, Java.Lang.Object defaultValue) { }
		protected virtual void OnClick() { }

		internal void PerformClick() { OnClick(); }

		/// <summary>Gives the preference its stored value, or its default when none is stored.</summary>
		internal void DispatchSetInitialValue()
		{
			if (!ShouldPersist() || !SharedPreferences.Contains(Key))
			{
				if (_defaultValue != null) OnSetInitialValue(false, _defaultValue);
			}
			else OnSetInitialValue(true, null);
		}

		protected bool PersistInt(int value) { if (!ShouldPersist()) return false; SharedPreferences.Edit().PutInt(Key, value).Commit(); return true; }
		protected int GetPersistedInt(int defaultReturnValue) { return ShouldPersist() ? SharedPreferences.GetInt(Key, defaultReturnValue) : defaultReturnValue; }
		protected bool PersistString(string value) { if (!ShouldPersist()) return false; SharedPreferences.Edit().PutString(Key, value).Commit(); return true; }
		protected string GetPersistedString(string defaultReturnValue) { return ShouldPersist() ? SharedPreferences.GetString(Key, defaultReturnValue) : defaultReturnValue; }
		protected bool PersistBoolean(bool value) { if (!ShouldPersist()) return false; SharedPreferences.Edit().PutBoolean(Key, value).Commit(); return true; }
		protected bool GetPersistedBoolean(bool defaultReturnValue) { return ShouldPersist() ? SharedPreferences.GetBoolean(Key, defaultReturnValue) : defaultReturnValue; }

		/// <summary>Whether the row shows a check mark, and its state.</summary>
		internal virtual bool? Mark { get { return null; } }
	}

	/// <summary>A preference's row: title, summary and, for a check box, its mark; it shows the
	/// preference's values as they are at each layout.</summary>
	class PreferenceRow : LinearLayout
	{
		readonly Preference _preference;
		readonly CheckedTextView _title;
		readonly TextView _summary;

		public PreferenceRow(Context context, Preference preference) : base(context)
		{
			_preference = preference;
			Orientation = Orientation.Vertical;
			var d = context.Resources.DisplayMetrics.Density;
			SetPadding((int)(16 * d), (int)(10 * d), (int)(16 * d), (int)(10 * d));
			_title = new CheckedTextView(context) { TextSize = 16 * d };
			_summary = new TextView(context);
			_summary.SetTextColor(Theme.Hint);
			AddView(_title);
			AddView(_summary);
			Click += (s, e) => _preference.PerformClick();
		}

		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			_title.Text = _preference.Title ?? string.Empty;
			var mark = _preference.Mark;
			_title.CheckMark = mark == null ? CheckedTextView.Mark.None : CheckedTextView.Mark.Box;
			_title.Checked = mark == true;
			_summary.Text = _preference.Summary ?? string.Empty;
			_summary.Visibility = string.IsNullOrEmpty(_preference.Summary) ? ViewStates.Gone : ViewStates.Visible;
			base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
		}
	}

	public class CheckBoxPreference : Preference
	{
		bool _checked;

		public CheckBoxPreference(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public bool Checked
		{
			get { return _checked; }
			set { _checked = value; PersistBoolean(value); Device.Invalidate(); }
		}

		protected override Java.Lang.Object OnGetDefaultValue(TypedArray a, int index) { return new Boxed(a.GetBoolean(index, false)); }

		protected override void OnSetInitialValue(bool restorePersistedValue, Java.Lang.Object defaultValue)
		{
			if (restorePersistedValue) _checked = GetPersistedBoolean(_checked);
			else Checked = (bool)((Boxed)defaultValue).Value;
		}

		protected override void OnClick() { Checked = !Checked; }

		internal override bool? Mark { get { return _checked; } }
	}

	public abstract class DialogPreference : Preference
	{
		/// <summary>
		/// These button texts are fixed English strings here, unlike Android, which takes them from
		/// the framework's localized ok and cancel strings.
		/// </summary>
		string _positive = "OK", _negative = "Cancel";

		protected DialogPreference(Context context, IAttributeSet attrs) : base(context, attrs) { }
		protected DialogPreference(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public int DialogLayoutResource { get; set; }
		public void SetPositiveButtonText(int resId) { _positive = Context.Resources.GetString(resId); }
		public void SetNegativeButtonText(int resId) { _negative = Context.Resources.GetString(resId); }

		protected virtual void OnBindDialogView(View view) { }
		protected virtual void OnDialogClosed(bool positiveResult) { }

		protected override void OnClick()
		{
			var builder = new Android.Support.V7.App.AlertDialog.Builder(Context).SetTitle(Title ?? string.Empty);
			if (DialogLayoutResource != 0)
			{
				var view = LayoutInflater.From(Context).Inflate(DialogLayoutResource, null);
				OnBindDialogView(view);
				builder.SetView(view);
			}
			builder.SetPositiveButton(_positive, (s, e) => OnDialogClosed(true));
			builder.SetNegativeButton(_negative, (s, e) => OnDialogClosed(false));
			builder.Show();
		}
	}

	public class ListPreference : DialogPreference
	{
		string _value;

		public ListPreference(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			var a = attrs as AttributeSet;
			if (a == null) return;
			if (a.Has("entries")) Entries = context.Resources.GetStringArray(a.ResourceId("entries"));
			if (a.Has("entryValues")) EntryValues = context.Resources.GetStringArray(a.ResourceId("entryValues"));
		}

		public string[] Entries { get; set; }
		public string[] EntryValues { get; set; }

		public string Value
		{
			get { return _value; }
			set { _value = value; PersistString(value); Device.Invalidate(); }
		}

		int Index { get { return EntryValues == null ? -1 : Array.IndexOf(EntryValues, _value); } }

		/// <summary>
		/// ListPreference here does not fill a %s in its summary with Entry, as Android's
		/// ListPreference does.
		/// </summary>
		public string Entry { get { var i = Index; return i >= 0 && Entries != null && i < Entries.Length ? Entries[i] : null; } }

		protected override Java.Lang.Object OnGetDefaultValue(TypedArray a, int index) { return new Boxed(a.GetString(index)); }

		protected override void OnSetInitialValue(bool restorePersistedValue, Java.Lang.Object defaultValue)
		{
			Value = restorePersistedValue ? GetPersistedString(_value) : (string)((Boxed)defaultValue).Value;
		}

		protected override void OnClick()
		{
			AlertDialog dialog = null;
			dialog = new Android.Support.V7.App.AlertDialog.Builder(Context)
				.SetTitle(Title ?? string.Empty)
				.SetSingleChoiceItems(Entries ?? new string[0], Index, (s, e) =>
				{
					dialog.Dismiss();
					// The pick is stored at once here; Android first asks the preference's change
					// listener, which may refuse it.
					Value = EntryValues[e.Which];
				})
				.SetNegativeButton(Android.Resource.String.Cancel, (s, e) => { })
				.Create();
			dialog.Show();
		}
	}

	/// <summary>The preferences of one screen, in the order of its XML file.</summary>
	public class PreferenceScreen : Preference
	{
		internal readonly List<Preference> Children = new List<Preference>();
		public PreferenceScreen(Context context) : base(context) { }
	}

	public class PreferenceManager : Java.Lang.Object
	{
		public static ISharedPreferences GetDefaultSharedPreferences(Context context) { return Device.DefaultPreferences; }

		public static void SetDefaultValues(Context context, int resId, bool readAgain)
		{
			var flags = Device.Preferences("_has_set_default_values");
			if (!readAgain && flags.GetBoolean("done", false)) return;
			foreach (var p in Inflate(context, resId).Children)
				p.DispatchSetInitialValue();
			flags.Edit().PutBoolean("done", true).Commit();
		}

		internal static PreferenceScreen Inflate(Context context, int resId)
		{
			var screen = new PreferenceScreen(context);
			foreach (var e in context.Resources.Table.Load(resId).Descendants())
			{
				var name = e.Name.LocalName;
				// Categories and nested screens are flattened here, their preferences joining one
				// list, where Android keeps them as groups.
				if (name == "PreferenceCategory" || name == "PreferenceScreen") continue;
				var type = LayoutInflater.FindType(name.Contains(".") ? name : "Android.Preferences." + name);
				if (type == null) throw new InflateException("Error inflating class " + name);
				screen.Children.Add((Preference)Activator.CreateInstance(type, context, new AttributeSet(e, context)));
			}
			return screen;
		}
	}

	/// <summary>A fragment whose view is the list of its screen's preferences.</summary>
	public abstract class PreferenceFragment : Fragment
	{
		PreferenceScreen _screen;

		public void AddPreferencesFromResource(int preferencesResId)
		{
			// A second call replaces the screen here, unlike Android, which adds the new
			// preferences to the existing screen.
			_screen = PreferenceManager.Inflate(Activity, preferencesResId);
			foreach (var p in _screen.Children) p.DispatchSetInitialValue();
		}

		public Preference FindPreference(string key) { return _screen == null ? null : _screen.Children.FirstOrDefault(p => p.Key == key); }

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// The rows go in a plain vertical LinearLayout here, where Android shows them in a
			// scrolling ListView.
			var list = new LinearLayout(Activity) { Orientation = Orientation.Vertical };
			if (_screen != null)
				foreach (var p in _screen.Children)
					list.AddView(new PreferenceRow(Activity, p), new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));
			return list;
		}
	}
}
