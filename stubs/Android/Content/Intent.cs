// Stand-in for Android.Content.Intent of Mono.Android.
using System;
using System.Collections.Generic;

namespace Android.Content
{
	[Flags]
	public enum ActivityFlags { GrantReadUriPermission = 1 }

	public class Intent : Java.Lang.Object
	{
		public const string ActionView = "android.intent.action.VIEW";
		public const string ActionEdit = "android.intent.action.EDIT";
		public const string ActionSend = "android.intent.action.SEND";
		public const string ActionGetContent = "android.intent.action.GET_CONTENT";
		public const string ActionChooser = "android.intent.action.CHOOSER";
		public const string ActionMain = "android.intent.action.MAIN";
		public const string CategoryDefault = "android.intent.category.DEFAULT";
		public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
		public const string ExtraEmail = "android.intent.extra.EMAIL";
		public const string ExtraStream = "android.intent.extra.STREAM";
		public const string ExtraSubject = "android.intent.extra.SUBJECT";
		public const string ExtraText = "android.intent.extra.TEXT";
		public const string ExtraIntent = "android.intent.extra.INTENT";
		public const string ExtraTitle = "android.intent.extra.TITLE";

		readonly Dictionary<string, object> _extras = new Dictionary<string, object>();

		public Intent() { }
		public Intent(string action) { Action = action; }
		public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
		/// <summary>
		/// The context is ignored and the component is the activity type itself, where Android
		/// builds a component name from the context's package and the class.
		/// </summary>
		public Intent(Context context, Type type) { Component = type; }

		public string Action { get; set; }
		public Android.Net.Uri Data { get; set; }
		public string Type { get; set; }
		/// <summary>The activity class an explicit intent names.</summary>
		public Type Component { get; set; }
		public ActivityFlags Flags { get; set; }

		/// <summary>
		/// A live dictionary that is never null, where Android hands back a copy of the extras as a
		/// Bundle, or null when there are none.
		/// </summary>
		public IDictionary<string, object> Extras { get { return _extras; } }

		public static Intent CreateChooser(Intent target, string title)
		{
			var chooser = new Intent(ActionChooser);
			chooser._extras[ExtraIntent] = target;
			chooser._extras[ExtraTitle] = title;
			return chooser;
		}

		public Intent SetAction(string action) { Action = action; return this; }
		public Intent SetType(string type) { Type = type; return this; }
		public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
		public Intent SetDataAndType(Android.Net.Uri data, string type) { Data = data; Type = type; return this; }

		public Intent PutExtra(string name, string value) { _extras[name] = value; return this; }
		public Intent PutExtra(string name, string[] value) { _extras[name] = value; return this; }
		public Intent PutExtra(string name, int value) { _extras[name] = value; return this; }
		public Intent PutExtra(string name, float value) { _extras[name] = value; return this; }
		public Intent PutExtra(string name, Android.OS.IParcelable value) { _extras[name] = value; return this; }
		public void RemoveExtra(string name) { _extras.Remove(name); }

		public string GetStringExtra(string name) { object v; return _extras.TryGetValue(name, out v) ? v as string : null; }
		public int GetIntExtra(string name, int defaultValue) { object v; return _extras.TryGetValue(name, out v) && v is int ? (int)v : defaultValue; }
		public float GetFloatExtra(string name, float defaultValue) { object v; return _extras.TryGetValue(name, out v) && v is float ? (float)v : defaultValue; }

		public override string ToString()
		{
			var text = Component != null ? Component.Name : Action;
			if (Data != null) text += " " + Data;
			if (Type != null) text += " (" + Type + ")";
			return text;
		}
	}
}
