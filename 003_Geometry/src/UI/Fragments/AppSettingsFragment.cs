/*
 * Shows the settings screen from the SettingsPager1 preference resource. It keeps the summaries of
 * the theme, point style and precision entries matched to their current values, rebuilding each
 * summary when its key changes. It listens to the default shared preferences from OnCreate until
 * OnStop, and OnStop also raises Closed.
 */
using System;
using Android.Preferences;
using Android.OS;
using Android.Content;
using Android.Views;
using Android.Graphics;
using Android.Widget;
using Geometry.UI.Core.Options;
using Geometry.Core.Model;

namespace Geometry.UI.Fragments
{
	public class AppSettingsFragment: PreferenceFragment, ISharedPreferencesOnSharedPreferenceChangeListener 
	{
		public AppSettingsFragment()
		{
		}
		
		public event EventHandler Closed;

		public override Android.Views.View OnCreateView (Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
		{
			Android.Views.View result = base.OnCreateView (inflater, container, savedInstanceState);
			result.SetBackgroundResource(17301683);
			return result;
		}
		
		public override void OnCreate (Android.OS.Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			AddPreferencesFromResource(Resource.Xml.SettingsPager1);
			UpdateThemeSummary();
			UpdatePointStyleSummary();
			UpdatePrecisionSummary();
			
			// Registered after the summaries are first filled; the matching unregister call is in
			// OnStop.
			PreferenceManager.GetDefaultSharedPreferences(this.Activity).RegisterOnSharedPreferenceChangeListener(this);
			
			
		}
		
		#region ISharedPreferencesOnSharedPreferenceChanged implementation
		public void OnSharedPreferenceChanged (Android.Content.ISharedPreferences sharedPreferences, string key)
		{
			if (key == "theme") {
				UpdateThemeSummary();
			} else if (key == "pointStyle") {
				UpdatePointStyleSummary();
			} else if (key == "precision") {
				UpdatePrecisionSummary();
			}
		}
		#endregion

		public override void OnStop ()
		{
			PreferenceManager.GetDefaultSharedPreferences(this.Activity).UnregisterOnSharedPreferenceChangeListener(this);
			// Closed fires every time the fragment stops, not only when it is removed.
			if (Closed != null) {
				Closed(this, EventArgs.Empty);
			}
			base.OnStop ();
		}
		
		/// <summary>
		/// Uses the selected entry's display text rather than its stored value.
		/// </summary>
		private void UpdateThemeSummary()
		{
			ListPreference pref = FindPreference("theme") as ListPreference;
			UpdateSummary("theme", pref.Entry);
		}
		
		private void UpdatePointStyleSummary()
		{
			string fmt = this.Resources.GetString(Resource.String.pref_of_pointstyle_summary);
			
			ListPreference pref = FindPreference("pointStyle") as ListPreference;
			
			// The resource string is a format with one placeholder, filled here with the entry
			// text.
			fmt = String.Format(fmt, pref.Entry); 
			UpdateSummary("pointStyle", fmt);
		}
		
		private void UpdatePrecisionSummary()
		{
			string fmt = this.Resources.GetString(Resource.String.pref_of_precision_summary);
			// Precision is read through Settings with the same default of 2 that the options
			// controller uses.
			fmt = String.Format(fmt, Settings.Instance.GetInt("precision", 2));
			UpdateSummary("precision", fmt);
		}
		
		/// <summary>
		/// Keys with no matching preference are skipped.
		/// </summary>
		private void UpdateSummary(string key, string summary)
		{
			Preference pref = FindPreference(key);
			if (pref != null) {
				pref.Summary = summary;
			}
		}
	}
}
