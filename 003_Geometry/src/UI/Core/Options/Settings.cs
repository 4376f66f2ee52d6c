/*
 * Wraps an Android ISharedPreferences with typed getters and setters that commit at once, shared
 * through the Instance created on first use. Preferences must be assigned before any get or set,
 * since every accessor uses it directly. Writing a value does not raise Changed; callers pass the
 * key to OnChanged to notify listeners.
 */
using System;
using Geometry.Core.Model;
using Android.Content;
using static Geometry.Core.EnumFormatters;

namespace Geometry.UI.Core.Options
{
	public class OptionEventArgs: EventArgs
	{
		public OptionEventArgs(string option)
		{
			this.Option = option;
		}
		
		public String Option {get;set;}
	}
	
	public class Settings
	{
		private static Settings _inst;
		public Settings() 
		{
		}
		
		public event EventHandler<OptionEventArgs> Changed;
		
		public static Settings Instance
		{
			get {
				if (_inst == null) _inst = new Settings();
				return _inst;
			}
		}
		
		public ISharedPreferences Preferences {
			get; set;
		}
		
		public bool GetBool(string option, bool defValue)
		{
			return Preferences.GetBoolean(option, defValue);
		}
		
		public string GetString(string option, string defValue)
		{
			return Preferences.GetString(option, defValue);
		}
		
		public uint GetUint(string option, uint defValue)
		{
			// Stored as a signed int; the unchecked casts keep the bit pattern, so values above
			// int.MaxValue come back unchanged.
			return (uint) Preferences.GetInt(option, (int)defValue);
		}
		
		public int GetInt(string option, int defValue)
		{
			return Preferences.GetInt(option, defValue);
		}
		
		public float GetFloat(string option, float defValue)
		{
			return Preferences.GetFloat(option, defValue);
		}
		
		public PointStyle GetPointStyle(string option)
		{
			return FPointStyle.FromString(
				GetString(option, "circle"));
		}
		
		/// <summary>
		/// An absent or empty value gives an empty array, not one empty string; e.g. "a;b" with ';'
		/// gives two items.
		/// </summary>
		public String[] GetStringArray(string option, char separator = ';')
		{
			String s = GetString (option, String.Empty);
			
			if (s == null || s.Length == 0) {
				return new String[] {};
			} else {
				return s.Split(new char[] {separator });
			}
		}
		
		public void SetValue(string option, string value) 
		{
			// Commit writes synchronously, so the value is saved when the call returns.
			ISharedPreferencesEditor editor = Preferences.Edit ();
			editor.PutString(option, value);
			editor.Commit ();
		}
		
		public void SetValue(string option, uint value) 
		{
			ISharedPreferencesEditor editor = Preferences.Edit ();
			editor.PutInt(option, (int)value);
			editor.Commit ();
		}
		
		public void SetValue(string option, int value) 
		{
			ISharedPreferencesEditor editor = Preferences.Edit ();
			editor.PutInt(option, value);
			editor.Commit ();
		}
		
		public void SetValue(string option, bool value) 
		{
			ISharedPreferencesEditor editor = Preferences.Edit ();
			editor.PutBoolean(option, value);
			editor.Commit ();
		}
		
		public void SetValue(string option, PointStyle style) 
		{
			SetValue (option, FPointStyle.ToString (style));
		}
			
		/// <summary>
		/// Joins items with the separator, e.g. {a, b} gives "a;b"; an empty list stores an empty
		/// string, which GetStringArray reads back as an empty array. Items that contain the
		/// separator do not split back the same way.
		/// </summary>
		public void SetValue(string option, String[] list, char separator = ';') 
		{
			String value = String.Empty;
			foreach(var s in list) {
				if (value.Length > 0) {
					value += separator;
				}
				value += s;
			}
			SetValue (option, value);
		}
		
		public void OnChanged(string option)
		{
			if (Changed != null) {
				Changed(this, new OptionEventArgs(option));
			}
		}
	}
}
