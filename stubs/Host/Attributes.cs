// Part of the stand-in host: the attributes of a tag in one of the app's layout files, read with
// references (@string/.., @dimen/.., @color/.., @drawable/..) resolved.
using System;
using System.Globalization;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;

namespace Android.Host
{
	/// <summary>
	/// Reads a layout tag's attributes straight from its XML element, following @ references
	/// through the app's resources; unlike Android's IAttributeSet.GetAttributeValue, which takes a
	/// namespace and a name, a value is found by name alone: the android: attribute, then an
	/// unprefixed one, then one with any prefix.
	/// </summary>
	public class AttributeSet : Java.Lang.Object, IAttributeSet
	{
		readonly XElement _element;
		readonly Context _context;

		public AttributeSet(XElement element, Context context)
		{
			_element = element;
			_context = context;
		}

		internal ResourceTable Table { get { return _context.Resources.Table; } }

		/// <summary>The raw value of an android: attribute (or of an unprefixed one), or null.</summary>
		public string GetAttributeValue(string name)
		{
			var a = _element.Attribute(ResourceTable.AndroidNs + name) ?? _element.Attribute(name);
			if (a == null)
				foreach (var x in _element.Attributes())
					if (x.Name.LocalName == name) { a = x; break; }
			return a == null ? null : a.Value;
		}

		public bool Has(string name) { return GetAttributeValue(name) != null; }

		public string String(string name)
		{
			var v = GetAttributeValue(name);
			if (v == null) return null;
			if (v.StartsWith("@string/") || v.StartsWith("@android:string/"))
				return _context.Resources.GetString(Table.IdOf(v));
			return ResourceTable.Unescape(v);
		}

		public int ResourceId(string name) { return Table.IdOf(GetAttributeValue(name)); }

		public float? Dimension(string name)
		{
			var v = GetAttributeValue(name);
			if (v == null) return null;
			v = Table.Resolve(v);
			return ResourceTable.Dimension(v, _context.Resources.DisplayMetrics);
		}

		/// <summary>A layout size: match_parent, wrap_content or a dimension.</summary>
		public int LayoutSize(string name, int def)
		{
			var v = GetAttributeValue(name);
			if (v == null) return def;
			if (v == "match_parent" || v == "fill_parent") return ViewGroup.LayoutParams.MatchParent;
			if (v == "wrap_content") return ViewGroup.LayoutParams.WrapContent;
			return (int)Math.Round(Dimension(name).Value);
		}

		public Color? Color(string name)
		{
			var v = GetAttributeValue(name);
			if (v == null) return null;
			v = Table.Resolve(v);
			return v.StartsWith("#") ? Android.Graphics.Color.ParseColor(v) : (Color?)null;
		}

		public bool? Bool(string name)
		{
			var v = GetAttributeValue(name);
			return v == null ? (bool?)null : v == "true";
		}

		public int? Int(string name)
		{
			var v = GetAttributeValue(name);
			int i;
			return v != null && int.TryParse(Table.Resolve(v), NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? i : (int?)null;
		}

		public float? Float(string name)
		{
			var v = GetAttributeValue(name);
			float f;
			return v != null && float.TryParse(Table.Resolve(v), NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : (float?)null;
		}

		public GravityFlags? Gravity(string name)
		{
			var v = GetAttributeValue(name);
			if (v == null) return null;
			GravityFlags g = 0;
			foreach (var part in v.Split('|'))
				switch (part.Trim())
				{
					// Here start and end become Left and Right, whereas Android keeps them as
					// Start and End, which follow the layout direction.
					case "left": case "start": g |= GravityFlags.Left; break;
					case "right": case "end": g |= GravityFlags.Right; break;
					case "top": g |= GravityFlags.Top; break;
					case "bottom": g |= GravityFlags.Bottom; break;
					case "center": g |= GravityFlags.Center; break;
					case "center_horizontal": g |= GravityFlags.CenterHorizontal; break;
					case "center_vertical": g |= GravityFlags.CenterVertical; break;
					case "fill": g |= GravityFlags.Fill; break;
					case "fill_horizontal": g |= GravityFlags.FillHorizontal; break;
					case "fill_vertical": g |= GravityFlags.FillVertical; break;
				}
			return g;
		}
	}

	public static class Attributes
	{
		/// <summary>The margins of a layout file's tag.</summary>
		public static void ApplyMargins(ViewGroup.MarginLayoutParams p, IAttributeSet attrs, Context context)
		{
			var a = attrs as AttributeSet;
			if (a == null) return;
			p.Width = a.LayoutSize("layout_width", p.Width);
			p.Height = a.LayoutSize("layout_height", p.Height);
			// Here a side's own margin overrides layout_margin, and Left or Right wins over Start
			// or End; on Android a layout_margin sets all four sides and the individual ones are
			// ignored, and Start or End takes precedence.
			int all = (int)Math.Round(a.Dimension("layout_margin") ?? 0);
			p.LeftMargin = (int)Math.Round(a.Dimension("layout_marginLeft") ?? a.Dimension("layout_marginStart") ?? all);
			p.TopMargin = (int)Math.Round(a.Dimension("layout_marginTop") ?? all);
			p.RightMargin = (int)Math.Round(a.Dimension("layout_marginRight") ?? a.Dimension("layout_marginEnd") ?? all);
			p.BottomMargin = (int)Math.Round(a.Dimension("layout_marginBottom") ?? all);
		}
	}
}
