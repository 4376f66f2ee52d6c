// Stand-in for Android.App.Activity and Application of Mono.Android: the host creates the
// activities, calls their lifecycle and shows their window (action bar and content).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Host;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
	public enum Result { Canceled = 0, FirstUser = 1, Ok = -1 }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public bool MainLauncher { get; set; }
		public string Theme { get; set; }
		public string Icon { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class IntentFilterAttribute : Attribute
	{
		public IntentFilterAttribute(string[] actions) { Actions = actions; }
		public string[] Actions { get; private set; }
		public string[] Categories { get; set; }
		public string DataScheme { get; set; }
		public string DataPathPattern { get; set; }
		public string DataMimeType { get; set; }
	}

	public class Application : ContextWrapper
	{
	}

	public class ContextThemeWrapper : ContextWrapper
	{
		/// <summary>
		/// Only records the id; Android also applies the theme's attributes to views inflated
		/// afterwards.
		/// </summary>
		public virtual void SetTheme(int resid) { ThemeId = resid; }
		internal int ThemeId { get; private set; }
	}

	public class Activity : ContextThemeWrapper
	{
		string _title;
		FragmentManager _fragments;

		public Activity() { }

		public Intent Intent { get; set; }

		public string Title
		{
			get { return _title; }
			set { _title = value; if (Window != null) Window.UpdateActionBar(); }
		}

		public LayoutInflater LayoutInflater { get { return LayoutInflater.From(this); } }
		public MenuInflater MenuInflater { get { return new MenuInflater(this); } }
		public FragmentManager FragmentManager { get { return _fragments ?? (_fragments = new FragmentManager(this)); } }
		public bool IsFinishing { get; internal set; }

		/// <summary>The window the host shows the activity in.</summary>
		internal ActivityWindow Window { get; set; }
		internal Result ResultCode { get; private set; }
		internal Intent ResultData { get; private set; }

		/// <summary>
		/// The title is filled from the Activity label (or the app label) only when a subclass
		/// calls base.OnCreate; on Android the manifest label is already the title before OnCreate
		/// runs.
		/// </summary>
		protected virtual void OnCreate(Bundle savedInstanceState)
		{
			var label = GetType().GetCustomAttributes(typeof(ActivityAttribute), true).OfType<ActivityAttribute>().FirstOrDefault();
			if (_title == null) _title = label != null && label.Label != null ? label.Label : Device.AppLabel;
		}

		protected virtual void OnStart() { }
		protected virtual void OnResume() { }
		protected virtual void OnPause() { }
		protected virtual void OnStop() { }
		protected virtual void OnDestroy() { }
		protected virtual void OnSaveInstanceState(Bundle outState) { }
		protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
		public virtual void OnConfigurationChanged(Configuration newConfig) { }
		public virtual void OnLowMemory() { }

		public virtual bool OnCreateOptionsMenu(IMenu menu) { return true; }
		public virtual bool OnPrepareOptionsMenu(IMenu menu) { return true; }
		public virtual bool OnOptionsItemSelected(IMenuItem item) { return false; }

		public virtual void OnBackPressed()
		{
			if (!FragmentManager.PopBackStackImmediate())
				Finish();
		}

		// The host drives the lifecycle through these.
		internal void PerformCreate(Bundle state) { OnCreate(state); }
		internal void PerformStart() { OnStart(); FragmentManager.DispatchStart(); }
		/// <summary>
		/// Fragments are not resumed here: FragmentManager.DispatchStart runs their OnStart and
		/// OnResume together, and DispatchStop their OnPause and OnStop, while Android resumes and
		/// pauses fragments along with the activity.
		/// </summary>
		internal void PerformResume() { OnResume(); }
		internal void PerformPause() { OnPause(); }
		internal void PerformStop() { FragmentManager.DispatchStop(); OnStop(); }
		internal void PerformDestroy() { FragmentManager.DispatchDestroy(); OnDestroy(); }
		internal void PerformSaveInstanceState(Bundle state) { OnSaveInstanceState(state); }
		internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) { OnActivityResult(requestCode, resultCode, data); }

		public void SetContentView(int layoutResID)
		{
			var content = Window.Content;
			content.RemoveAllViews();
			LayoutInflater.Inflate(layoutResID, content, true);
		}

		public void SetContentView(View view)
		{
			var content = Window.Content;
			content.RemoveAllViews();
			content.AddView(view, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
		}

		public View FindViewById(int id) { return Window == null ? null : Window.Decor.FindViewById(id); }
		public T FindViewById<T>(int id) where T : View { return FindViewById(id) as T; }

		public void SetResult(Result resultCode) { SetResult(resultCode, null); }
		public void SetResult(Result resultCode, Intent data) { ResultCode = resultCode; ResultData = data; }

		public virtual void Finish() { Device.Finish(this); }

		public void StartActivityForResult(Intent intent, int requestCode) { Device.StartActivity(this, intent, requestCode); }

		public void RunOnUiThread(Action action) { Device.RunOnUiThread(action); }

		public ActionMode StartActionMode(ActionMode.ICallback callback) { return Window.StartActionMode(callback); }

		public void InvalidateOptionsMenu() { if (Window != null) Window.InvalidateOptionsMenu(); }
	}
}
