// Part of the stand-in host (the device): finds the app's resources. Ids come from the app's
// Resource class (field name to value), files from the Resources folder the app ships beside its
// assembly, values from its values/*.xml.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Android.Host
{
	/// <summary>
	/// Maps resource names to ids from the app's Resource class and from Android.Resource, keeping
	/// framework names as android: plus the field name. It reads only the unqualified values and
	/// resource folders, so unlike Android no folder qualified by device configuration (values-de,
	/// drawable-hdpi and the like) is ever chosen.
	/// </summary>
	public class ResourceTable
	{
		public static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";

		readonly Dictionary<int, KeyValuePair<string, string>> _byId = new Dictionary<int, KeyValuePair<string, string>>();
		readonly Dictionary<string, int> _byName = new Dictionary<string, int>();
		readonly Dictionary<string, XElement> _values = new Dictionary<string, XElement>();

		public string Folder { get; private set; }

		public ResourceTable(Assembly app)
		{
			Folder = Path.Combine(Path.GetDirectoryName(app.Location), "Resources");
			var resource = app.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.DeclaringType == null && t.GetNestedType("Layout") != null && t.BaseType == typeof(object));
			if (resource != null)
				foreach (var kind in resource.GetNestedTypes())
					foreach (var f in kind.GetFields(BindingFlags.Public | BindingFlags.Static))
						if (f.FieldType == typeof(int))
							Add(kind.Name, f.Name, (int)f.GetValue(null));
			foreach (var kind in typeof(Android.Resource).GetNestedTypes())
				foreach (var f in kind.GetFields(BindingFlags.Public | BindingFlags.Static))
					if (f.FieldType == typeof(int))
						Add(kind.Name, "android:" + f.Name, (int)f.GetValue(null));
			var values = Path.Combine(Folder, "values");
			if (Directory.Exists(values))
				foreach (var file in Directory.GetFiles(values, "*.xml").OrderBy(f => f, StringComparer.Ordinal))
					foreach (var e in XDocument.Load(file).Root.Elements())
					{
						var name = (string)e.Attribute("name");
						if (name == null) continue;
						var kind = e.Name.LocalName;
						if (kind == "item") kind = (string)e.Attribute("type");
						if (kind == "string-array" || kind == "integer-array") kind = "array";
						_values[kind + "/" + name] = e;
					}
		}

		void Add(string kind, string name, int id)
		{
			_byId[id] = new KeyValuePair<string, string>(kind, name);
			_byName[kind + "/" + name] = id;
		}

		/// <summary>The kind (Layout, String, ...) and name of an id.</summary>
		public KeyValuePair<string, string> NameOf(int id)
		{
			KeyValuePair<string, string> n;
			if (!_byId.TryGetValue(id, out n))
				throw new Android.Content.Res.Resources.NotFoundException("Resource ID #0x" + id.ToString("x"));
			return n;
		}


		public string IdName(int id)
		{
			KeyValuePair<string, string> n;
			return _byId.TryGetValue(id, out n) ? n.Value : null;
		}

		/// <summary>The id of a reference such as @string/name, @+id/name or @android:id/text1; 0 if none.</summary>
		public int IdOf(string reference)
		{
			if (string.IsNullOrEmpty(reference) || reference[0] != '@')
				return 0;
			var r = reference.Substring(1).Replace("+", "");
			bool framework = r.StartsWith("android:");
			if (framework) r = r.Substring(8);
			var slash = r.IndexOf('/');
			if (slash < 0) return 0;
			var kind = XmlKind(r.Substring(0, slash));
			var name = r.Substring(slash + 1);
			if (framework)
				name = "android:" + ToPascal(name);
			int id;
			return _byName.TryGetValue(kind + "/" + name, out id) ? id : 0;
		}

		static string ToPascal(string name)
		{
			return string.Concat(name.Split('_').Select(p => p.Length == 0 ? p : char.ToUpperInvariant(p[0]) + p.Substring(1)));
		}

		static string XmlKind(string kind)
		{
			switch (kind)
			{
				case "id": return "Id";
				case "string": return "String";
				case "layout": return "Layout";
				case "drawable": case "mipmap": return "Drawable";
				case "color": return "Color";
				case "dimen": return "Dimension";
				case "style": return "Style";
				case "array": return "Array";
				case "menu": return "Menu";
				case "xml": return "Xml";
				case "raw": return "Raw";
				case "anim": return "Animation";
				case "attr": return "Attribute";
				default: return kind;
			}
		}

		static string ValueKind(string kind)
		{
			switch (kind)
			{
				case "String": return "string";
				case "Color": return "color";
				case "Dimension": return "dimen";
				case "Style": return "style";
				case "Array": return "array";
				default: return kind.ToLowerInvariant();
			}
		}

		/// <summary>The file of a file-based resource (layout, menu, xml, raw, drawable, anim).</summary>
		public string FileOf(int id)
		{
			var n = NameOf(id);
			var folder = XmlFolder(n.Key);
			var dir = Path.Combine(Folder, folder);
			if (Directory.Exists(dir))
			{
				var file = Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == n.Value)
					?? Directory.GetFiles(dir).FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), n.Value, StringComparison.OrdinalIgnoreCase));
				if (file != null)
					return file;
			}
			throw new Android.Content.Res.Resources.NotFoundException("No file for " + folder + "/" + n.Value);
		}

		static string XmlFolder(string kind)
		{
			switch (kind)
			{
				case "Animation": return "anim";
				case "Drawable": return "drawable";
				default: return kind.ToLowerInvariant();
			}
		}

		public XElement Load(int id) { return XDocument.Load(FileOf(id)).Root; }

		/// <summary>The element of a values resource, or null.</summary>
		public XElement Value(int id)
		{
			var n = NameOf(id);
			XElement e;
			return _values.TryGetValue(ValueKind(n.Key) + "/" + n.Value, out e) ? e : null;
		}

		/// <summary>Text of a value, references followed (@string/x, @color/x ...).</summary>
		public string Resolve(string text)
		{
			for (int guard = 0; text != null && text.StartsWith("@") && guard < 10; guard++)
			{
				var id = IdOf(text);
				if (id == 0) break;
				var e = Value(id);
				if (e == null) break;
				text = e.Value;
			}
			return text;
		}

		/// <summary>Android's string escapes: \' \" \n \t \\ and surrounding quotes.</summary>
		public static string Unescape(string text)
		{
			if (text == null) return null;
			text = text.Trim();
			if (text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"')
				text = text.Substring(1, text.Length - 2);
			var sb = new System.Text.StringBuilder();
			for (int i = 0; i < text.Length; i++)
			{
				var c = text[i];
				if (c == '\\' && i + 1 < text.Length)
				{
					var n = text[++i];
					sb.Append(n == 'n' ? '\n' : n == 't' ? '\t' : n);
				}
				else sb.Append(c);
			}
			return sb.ToString();
		}

		/// <summary>A dimension such as 12dp, 14sp or 3px in pixels.</summary>
		public static float Dimension(string text, Android.Util.DisplayMetrics metrics)
		{
			text = text.Trim();
			int i = 0;
			while (i < text.Length && (char.IsDigit(text[i]) || text[i] == '.' || text[i] == '-')) i++;
			var value = float.Parse(text.Substring(0, i), CultureInfo.InvariantCulture);
			switch (text.Substring(i))
			{
				case "dp": case "dip": return value * metrics.Density;
				case "sp": return value * metrics.ScaledDensity;
				// Here pt, in and mm scale by DensityDpi, whereas Android's
				// TypedValue.applyDimension scales them by the metrics' Xdpi.
				case "pt": return value * metrics.DensityDpi / 72f;
				case "in": return value * metrics.DensityDpi;
				case "mm": return value * metrics.DensityDpi / 25.4f;
				default: return value;
			}
		}
	}
}
