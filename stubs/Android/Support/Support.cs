// Stand-in for the support libraries of Mono.Android (Android.Support.V4.App, Android.Support.V4.Content,
// Android.Support.V7.App): AppCompatActivity with its action bar, the support AlertDialog with its
// Builder, and FileProvider.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Host;
using Android.Views;
using Android.Widget;

namespace Android.Support.V4.App
{
	public class FragmentActivity : Android.App.Activity
	{
	}
}

namespace Android.Support.V7.App
{
	public class AppCompatActivity : Android.Support.V4.App.FragmentActivity
	{
		ActionBar _actionBar;
		public ActionBar SupportActionBar { get { return _actionBar ?? (_actionBar = new ActionBar(this)); } }
	}

	/// <summary>The activity's action bar: its title, an Up button, a list to choose from.</summary>
	public class ActionBar : Java.Lang.Object
	{
		public const int NavigationModeList = 1;

		public interface IOnNavigationListener
		{
			bool OnNavigationItemSelected(int itemPosition, long itemId);
		}

		readonly Android.App.Activity _activity;
		int _mode;

		internal ActionBar(Android.App.Activity activity) { _activity = activity; }

		internal bool HomeButtonEnabled { get; private set; }
		internal ISpinnerAdapter NavigationAdapter { get; private set; }
		internal IOnNavigationListener NavigationListener { get; private set; }
		internal int SelectedNavigationIndex { get; private set; }

		public int NavigationMode { get { return _mode; } set { _mode = value; Changed(); } }
		public void SetHomeButtonEnabled(bool enabled) { HomeButtonEnabled = enabled; Changed(); }

		public void SetListNavigationCallbacks(ISpinnerAdapter adapter, IOnNavigationListener callback)
		{
			NavigationAdapter = adapter;
			NavigationListener = callback;
			Changed();
		}

		public void SetSelectedNavigationItem(int position)
		{
			SelectedNavigationIndex = position;
			Changed();
			// The listener hears of the choice from the main thread's queue, once the activity is on.
			if (_mode == NavigationModeList && NavigationListener != null && NavigationAdapter != null && position >= 0 && position < NavigationAdapter.Count)
				Android.OS.Looper.Main.Post(() => NavigationListener.OnNavigationItemSelected(position, NavigationAdapter.GetItemId(position)), 0);
		}

		void Changed() { if (_activity.Window != null) _activity.Window.UpdateActionBar(); }
	}

	public class AlertDialog : Android.App.AlertDialog
	{
		internal AlertDialog(Context context) : base(context, true) { }

		public class Builder : Java.Lang.Object
		{
			readonly AlertDialog _dialog;

			public Builder(Context context) { _dialog = new AlertDialog(context); }

			Context Context { get { return _dialog.Context; } }

			public Builder SetTitle(int titleId) { _dialog.SetTitle(titleId); return this; }
			public Builder SetTitle(string title) { _dialog.SetTitle(title); return this; }
			public Builder SetMessage(int messageId) { _dialog.SetMessage(Context.Resources.GetString(messageId)); return this; }
			public Builder SetMessage(string message) { _dialog.SetMessage(message); return this; }
			public Builder SetView(View view) { _dialog.SetView(view); return this; }
			public Builder SetCancelable(bool cancelable) { _dialog.SetCancelable(cancelable); return this; }
			public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) { return SetPositiveButton(Context.Resources.GetString(textId), handler); }
			public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { _dialog.SetButton(DialogButtonType.Positive, text, handler); return this; }
			public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) { return SetNegativeButton(Context.Resources.GetString(textId), handler); }
			public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { _dialog.SetButton(DialogButtonType.Negative, text, handler); return this; }
			public Builder SetNeutralButton(int textId, EventHandler<DialogClickEventArgs> handler) { return SetNeutralButton(Context.Resources.GetString(textId), handler); }
			public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { _dialog.SetButton(DialogButtonType.Neutral, text, handler); return this; }
			public Builder SetSingleChoiceItems(int itemsId, int checkedItem, EventHandler<DialogClickEventArgs> handler) { return SetSingleChoiceItems(Context.Resources.GetStringArray(itemsId), checkedItem, handler); }
			public Builder SetSingleChoiceItems(string[] items, int checkedItem, EventHandler<DialogClickEventArgs> handler) { _dialog.SetItems(items, checkedItem, handler); return this; }
			public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) { _dialog.SetItems(items, -2, (s, e) => { handler(s, e); _dialog.Dismiss(); }); return this; }
			/// <summary>
			/// Create gives the one dialog this builder holds on every call, and each setter
			/// changes that dialog at once; Android's Builder makes a new dialog on each Create.
			/// </summary>
			public AlertDialog Create() { return _dialog; }
			public AlertDialog Show() { _dialog.Show(); return _dialog; }
		}
	}
}

namespace Android.Support.V4.Content
{
	/// <summary>
	/// Hands the app's own files to other apps as content://AUTHORITY/NAME/PATH Uris, by the
	/// files-path roots (NAME and a folder under the app's files) that the manifest's provider of
	/// that authority lists in its FILE_PROVIDER_PATHS resource; ContentResolver opens them again.
	/// </summary>
	public class FileProvider : Java.Lang.Object
	{
		/// <summary>
		/// The context is not used here; the roots come from the host's manifest and resources.
		/// </summary>
		public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
		{
			var path = file.AbsolutePath;
			foreach (var root in Roots(authority))
				if (path.StartsWith(root.Value + Path.DirectorySeparatorChar))
					return Android.Net.Uri.Parse("content://" + authority + "/" + root.Key + "/" + path.Substring(root.Value.Length + 1).Replace(Path.DirectorySeparatorChar, '/'));
			throw new Java.Lang.IllegalArgumentException("Failed to find configured root that contains " + path);
		}

		/// <summary>The file behind a Uri that GetUriForFile gave; none outside its root.</summary>
		internal static string PathOf(Android.Net.Uri uri)
		{
			var parts = uri.ToString().Substring("content://".Length).Split(new[] { '/' }, 3);
			foreach (var root in Roots(parts[0]).Where(r => parts.Length == 3 && r.Key == parts[1]))
			{
				var path = Path.GetFullPath(Path.Combine(root.Value, parts[2]));
				if (path.StartsWith(root.Value + Path.DirectorySeparatorChar))
					return path;
			}
			throw new Java.IO.FileNotFoundException("No content provider: " + uri);
		}

		static IEnumerable<KeyValuePair<string, string>> Roots(string authority)
		{
			var android = ResourceTable.AndroidNs;
			var provider = Device.Manifest.Root.Descendants("provider").FirstOrDefault(p => (string)p.Attribute(android + "authorities") == authority);
			if (provider == null)
				yield break;
			var paths = provider.Elements("meta-data").First(m => (string)m.Attribute(android + "name") == "android.support.FILE_PROVIDER_PATHS");
			var table = Device.Resources.Table;
			// Only files-path roots are read, where Android's FileProvider also takes roots such
			// as cache-path and external-path.
			foreach (var root in table.Load(table.IdOf((string)paths.Attribute(android + "resource"))).Elements("files-path"))
				yield return new KeyValuePair<string, string>((string)root.Attribute("name"),
					Path.GetFullPath(Path.Combine(Device.App.FilesDir.AbsolutePath, (string)root.Attribute("path"))).TrimEnd(Path.DirectorySeparatorChar));
		}
	}
}
