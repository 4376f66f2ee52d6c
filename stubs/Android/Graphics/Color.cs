// Stand-in for Android.Graphics.Color of Mono.Android: a packed ARGB value.
using System;
using System.Collections.Generic;
using System.Globalization;
using SkiaSharp;

namespace Android.Graphics
{
	public struct Color
	{
		int _argb;

		public Color(int argb) { _argb = argb; }
		public Color(int r, int g, int b) : this(r, g, b, 255) { }
		public Color(int r, int g, int b, int a)
		{
			_argb = ((a & 0xFF) << 24) | ((r & 0xFF) << 16) | ((g & 0xFF) << 8) | (b & 0xFF);
		}

		public static Color Black { get { return new Color(unchecked((int)0xFF000000)); } }
		public static Color Transparent { get { return new Color(0); } }
		public static Color White { get { return new Color(unchecked((int)0xFFFFFFFF)); } }

		public byte A
		{
			get { return (byte)(_argb >> 24); }
			set { _argb = (_argb & 0x00FFFFFF) | (value << 24); }
		}
		public byte R
		{
			get { return (byte)(_argb >> 16); }
			set { _argb = unchecked((int)(_argb & 0xFF00FFFF)) | (value << 16); }
		}
		public byte G
		{
			get { return (byte)(_argb >> 8); }
			set { _argb = unchecked((int)(_argb & 0xFFFF00FF)) | (value << 8); }
		}
		public byte B
		{
			get { return (byte)_argb; }
			set { _argb = unchecked((int)(_argb & 0xFFFFFF00)) | value; }
		}


		public static implicit operator int(Color color) { return color._argb; }

		public static Color Argb(int a, int r, int g, int b) { return new Color(r, g, b, a); }

		static readonly Dictionary<string, uint> Names = new Dictionary<string, uint>(StringComparer.OrdinalIgnoreCase)
		{
			{ "black", 0xFF000000 }, { "darkgray", 0xFF444444 }, { "gray", 0xFF888888 }, { "lightgray", 0xFFCCCCCC },
			{ "white", 0xFFFFFFFF }, { "red", 0xFFFF0000 }, { "green", 0xFF00FF00 }, { "blue", 0xFF0000FF },
			{ "yellow", 0xFFFFFF00 }, { "cyan", 0xFF00FFFF }, { "magenta", 0xFFFF00FF }, { "aqua", 0xFF00FFFF },
			{ "fuchsia", 0xFFFF00FF }, { "darkgrey", 0xFF444444 }, { "grey", 0xFF888888 }, { "lightgrey", 0xFFCCCCCC },
			{ "lime", 0xFF00FF00 }, { "maroon", 0xFF800000 }, { "navy", 0xFF000080 }, { "olive", 0xFF808000 },
			{ "purple", 0xFF800080 }, { "silver", 0xFFC0C0C0 }, { "teal", 0xFF008080 },
		};

		/// <summary>Reads "#RGB", "#ARGB", "#RRGGBB", "#AARRGGBB" or a colour name, as Android's parser and resource reader do.</summary>
		public static Color ParseColor(string colorString)
		{
			if (colorString == null)
				throw new ArgumentNullException("colorString");
			uint value;
			if (colorString.StartsWith("#") && uint.TryParse(colorString.Substring(1), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out value))
			{
				switch (colorString.Length)
				{
					// Mono.Android's Color.ParseColor accepts only six or eight hex digits and
					// throws for "#RGB" or "#ARGB". This stub expands those shorter forms instead,
					// so a string that fails on a device can still parse here.
					case 4:
					case 5:
						// Each hex digit is doubled: #F80 is #FF8800.
						uint wide = 0;
						for (int shift = (colorString.Length - 2) * 4; shift >= 0; shift -= 4)
						{
							uint digit = (value >> shift) & 0xF;
							wide = (wide << 8) | (digit << 4) | digit;
						}
						return new Color(unchecked((int)(colorString.Length == 4 ? wide | 0xFF000000 : wide)));
					case 7:
						return new Color(unchecked((int)(value | 0xFF000000)));
					case 9:
						return new Color(unchecked((int)value));
				}
			}
			else if (Names.TryGetValue(colorString, out value))
			{
				return new Color(unchecked((int)value));
			}
			throw new ArgumentException("Unknown color: " + colorString);
		}

		internal SKColor ToSK() { return new SKColor(unchecked((uint)_argb)); }
	}
}
