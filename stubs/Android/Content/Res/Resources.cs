// Stand-in for Android.Content.Res (Resources, Configuration, TypedArray) of Mono.Android: reads
// the app's resource files through the host's resource table.
using System;
using System.IO;
using System.Linq;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Host;
using Android.Util;

namespace Android.Content.Res
{
	public enum Orientation { Undefined = 0, Portrait = 1, Landscape = 2 }

	public class Configuration : Java.Lang.Object
	{
		public Orientation Orientation { get; set; }
	}

	public class Resources : Java.Lang.Object
	{
		public class NotFoundException : Java.Lang.Exception
		{
			public NotFoundException(string message) : base(message) { }
		}

		readonly ResourceTable _table;

		public Resources(ResourceTable table, DisplayMetrics metrics, Configuration configuration)
		{
			_table = table;
			DisplayMetrics = metrics;
			Configuration = configuration;
		}

		internal ResourceTable Table { get { return _table; } }

		public DisplayMetrics DisplayMetrics { get; private set; }
		public Configuration Configuration { get; private set; }

		System.Xml.Linq.XElement Value(int id)
		{
			var e = _table.Value(id);
			if (e == null)
				throw new NotFoundException("Resource ID #0x" + id.ToString("x") + " (" + _table.IdName(id) + ") has no value");
			return e;
		}

		public string GetString(int id)
		{
			switch (id)
			{
				case Android.Resource.String.Ok: return "OK";
				case Android.Resource.String.Cancel: return "Cancel";
			}
			return ResourceTable.Unescape(_table.Resolve(Value(id).Value));
		}

		/// <summary>
		/// Formats with .NET composite placeholders such as {0}, whereas Android's GetString uses
		/// Java format specifiers such as %1$s.
		/// </summary>
		public string GetString(int id, params object[] args) { return string.Format(GetString(id), args); }

		public string GetText(int id) { return GetString(id); }

		public string[] GetStringArray(int id)
		{
			return Value(id).Elements("item").Select(i => ResourceTable.Unescape(_table.Resolve(i.Value))).ToArray();
		}

		public float GetDimension(int id)
		{
			return ResourceTable.Dimension(_table.Resolve(Value(id).Value), DisplayMetrics);
		}


		public Color GetColor(int id)
		{
			return Color.ParseColor(_table.Resolve(Value(id).Value).Trim());
		}

		public Drawable GetDrawable(int id)
		{
			if ((id >> 24) == 1)
				return FrameworkDrawable(id);
			var n = _table.NameOf(id);
			if (n.Key == "Color")
				return new ColorDrawable(GetColor(id));
			var file = _table.FileOf(id);
			// Every XML drawable (shape, selector, layer list) comes back as a transparent colour
			// here, where Android inflates it.
			if (file.EndsWith(".xml", StringComparison.OrdinalIgnoreCase))
				return new ColorDrawable(Color.Transparent);
			var bitmap = BitmapFactory.DecodeFile(file);
			return bitmap != null ? new BitmapDrawable(bitmap) : null;
		}

		static Drawable FrameworkDrawable(int id)
		{
			// The framework's dialog frames: a plain white panel with a grey border.
			if (id == Android.Resource.Drawable.DialogFrame || id == Android.Resource.Drawable.DialogHoloLightFrame)
				return new Android.Host.FrameDrawable(Color.White, Color.Argb(255, 160, 160, 160));
			return new ColorDrawable(Color.Transparent);
		}

		public Stream OpenRawResource(int id) { return File.OpenRead(_table.FileOf(id)); }
	}

	/// <summary>Attribute values: of the theme (ObtainStyledAttributes) or of a tag in an XML file.</summary>
	public class TypedArray : Java.Lang.Object
	{
		readonly int[] _attrs;
		readonly string[] _values;

		internal TypedArray(Context context, int[] attrs) { _attrs = attrs; }
		internal TypedArray(params string[] values) { _values = values; }

		string Value(int index) { return _values != null && index >= 0 && index < _values.Length ? _values[index] : null; }

		/// <summary>
		/// Only the theme's ActionBarSize is answered, from the host; any other attribute gives
		/// defValue, where Android reads it from the theme.
		/// </summary>
		public float GetDimension(int index, float defValue)
		{
			if (_attrs != null && index < _attrs.Length && _attrs[index] == Android.Resource.Attribute.ActionBarSize)
				return Device.ActionBarHeight;
			return defValue;
		}

		public int GetInt(int index, int defValue)
		{
			int v;
			return int.TryParse(Value(index), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out v) ? v : defValue;
		}

		public bool GetBoolean(int index, bool defValue)
		{
			var v = Value(index);
			return v == null ? defValue : v == "true";
		}

		public string GetString(int index) { return Value(index); }

	}
}
