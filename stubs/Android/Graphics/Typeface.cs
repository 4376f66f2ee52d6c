// Stand-in for Android.Graphics.Typeface of Mono.Android: DejaVu font files loaded into SKTypefaces.
using System.Collections.Generic;
using System.IO;
using SkiaSharp;

namespace Android.Graphics
{
	public enum TypefaceStyle { Normal = 0, Bold = 1, Italic = 2, BoldItalic = 3 }

	public class Typeface : Java.Lang.Object
	{
		static readonly string[] FontDirs = { "/usr/share/fonts/truetype/dejavu", "/usr/share/fonts/dejavu", "/usr/share/fonts/TTF" };
		static readonly Dictionary<string, Typeface> Cache = new Dictionary<string, Typeface>();

		Typeface(SKTypeface native, bool fakeBold, bool fakeItalic)
		{
			Native = native;
			FakeBold = fakeBold;
			FakeItalic = fakeItalic;
		}

		internal SKTypeface Native { get; private set; }
		// Set when the styled font file is missing and Skia must embolden or slant the regular one.
		internal bool FakeBold { get; private set; }
		internal bool FakeItalic { get; private set; }

		public static Typeface Default { get { return Create((string)null, TypefaceStyle.Normal); } }

		public static Typeface Create(string familyName, TypefaceStyle style)
		{
			// Android maps family names through its own font list. Here Load picks DejaVu Serif or
			// DejaVu Sans Mono only by the serif or monospace prefix, and every other family, such
			// as cursive, gets DejaVu Sans.
			string family = familyName == null ? "sans-serif" : familyName.ToLowerInvariant();
			string key = family + "|" + (int)style;
			lock (Cache)
			{
				Typeface typeface;
				if (!Cache.TryGetValue(key, out typeface))
				{
					typeface = Load(family, style);
					Cache[key] = typeface;
				}
				return typeface;
			}
		}

		// The build of Skia used here has no font manager, so fonts come from files.
		static Typeface Load(string family, TypefaceStyle style)
		{
			bool bold = style == TypefaceStyle.Bold || style == TypefaceStyle.BoldItalic;
			bool italic = style == TypefaceStyle.Italic || style == TypefaceStyle.BoldItalic;
			string baseName = "DejaVuSans";
			string slant = "Oblique";
			if (family.StartsWith("serif"))
			{
				baseName = "DejaVuSerif";
				slant = "Italic";
			}
			else if (family.StartsWith("monospace"))
			{
				baseName = "DejaVuSansMono";
			}
			string suffix = bold && italic ? "-Bold" + slant : bold ? "-Bold" : italic ? "-" + slant : string.Empty;
			SKTypeface native = FromFile(baseName + suffix);
			if (native != null)
				return new Typeface(native, false, false);
			native = FromFile(baseName);
			if (native != null)
				return new Typeface(native, bold, italic);
			SKFontStyle skStyle = new SKFontStyle(bold ? SKFontStyleWeight.Bold : SKFontStyleWeight.Normal, SKFontStyleWidth.Normal, italic ? SKFontStyleSlant.Italic : SKFontStyleSlant.Upright);
			native = SKTypeface.FromFamilyName(family, skStyle) ?? SKTypeface.Default;
			return new Typeface(native, false, false);
		}

		static SKTypeface FromFile(string name)
		{
			foreach (string dir in FontDirs)
			{
				string path = System.IO.Path.Combine(dir, name + ".ttf");
				if (File.Exists(path))
				{
					SKTypeface typeface = SKTypeface.FromFile(path);
					if (typeface != null)
						return typeface;
				}
			}
			return null;
		}
	}
}
