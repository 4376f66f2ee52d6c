/*
 * Loads style and theme XML into a MobileStyleManager of named categories. A document either lists
 * style-property and style-category elements directly or wraps them in style-selector elements. A
 * selector is chosen when its dpi attribute equals DPISelector or its theme attribute matches the
 * requested theme. Nested categories get dotted names, and property text is turned into uint
 * colours where it looks like one. loadDefault loads the base styles first and the theme second,
 * and because categories merge, a theme value overrides a base value with the same name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Xml.Linq;
using Geometry.Core.Serialization;


namespace Geometry.Core.Style
{
	/// <summary>
	/// Summary description for MobileStyleLoader.
	/// </summary>
	public class MobileStyleLoader
	{
		/// <summary>
		/// DPI that a selector's dpi attribute must equal exactly to be chosen; shared by all
		/// loads.
		/// </summary>
		public static float DPISelector = 160.0f;
		/// <summary>
		/// Cache for loadAllThemes, filled by its first call.
		/// </summary>
		private static MobileStyleManager cAllThemes;

		public static IMobileStyleManager loadDefault(string asThemeName, string stylesXMLText, string themeXMLText)
		{
			XDocument xmlDocStyles;
			try
			{
				xmlDocStyles = XDocument.Parse(stylesXMLText);
			}
			catch (Exception)
			{
				// Unparsable base styles give null instead of a manager.
				return null;
			}

			var newSS = new MobileStyleManager();
			loadStyles(newSS, xmlDocStyles.Root, asThemeName);

			// If the theme text fails to parse, the manager keeps only the base styles but is
			// still tagged with the theme name.
			loadTheme(newSS, asThemeName, themeXMLText);
			newSS.ThemeId = asThemeName;
			return newSS;
		}

		public static void loadTheme(IMobileStyleManager aStyles, string asThemeName, string themeXMLText)
		{
			XDocument xmlDoc;
			try
			{
				xmlDoc = XDocument.Parse(themeXMLText);
			}
			catch (Exception)
			{
				return;
			}

			loadStyles((object) aStyles as MobileStyleManager, xmlDoc.Root, asThemeName);
			aStyles.ThemeId = asThemeName;
		}

		public static IMobileStyleManager loadAllThemes(string themeXMLText)
		{
			if (null != cAllThemes)
			{
				// Later calls return the cached manager and ignore their themeXMLText argument.
				return cAllThemes;
			}

			cAllThemes = new MobileStyleManager();
			// The theme name "*" makes loadStyles take every themed selector and prefix its
			// categories with the theme name.
			loadTheme(cAllThemes, "*", themeXMLText);
			return cAllThemes;
		}

		public static void loadStyles(MobileStyleManager aStyles, XElement xml, string asThemeName)
		{
			var styleSelectors = xml.Elements("style-selector");
			bool loadAllThemes = ("*" == asThemeName);

			if (styleSelectors.Any())
			{
				double dDPI = DPISelector;
				foreach (XElement ss in styleSelectors)
				{
					// check DPI requirements:
					string dpi = ss.AttributeValue("dpi");
					if ((null != dpi) && (dpi.Length > 0))
					{
						double d;
						// A DPI match loads the selector's categories unprefixed and stops the
						// scan, so later selectors are not considered. A non-matching dpi still
						// falls through to the theme check below.
						if (double.TryParse(dpi, out d) && (d == dDPI))
						{
							loadCategory(aStyles, ss, string.Empty);
							break;
						}
					}

					// check theme specific styles:
					string theme = ss.AttributeValue("theme");
					if ((null != theme) && (theme.Length > 0))
					{
						if ((theme == asThemeName) || loadAllThemes)
						{
							// With "*", theme dark with a category button lands under dark.button,
							// and its direct properties under dark. For a named theme, the first
							// match is loaded unprefixed and scanning stops.
							loadCategory(aStyles, ss, loadAllThemes ? theme : string.Empty);
							if (!loadAllThemes)
							{
								break;
							}
						}
					}
				}
			}
			else
			{
				// Without selectors the whole element is a single category tree rooted at the
				// empty prefix.
				loadCategory(aStyles, xml, string.Empty);
			}
		}

		// ###
		private static void loadCategory(MobileStyleManager aStyles, XElement node, string asPrefix)
		{
			IEnumerable<XElement> styleProps = node.Elements("style-property");
			// A node with no direct properties creates no category of its own, but its nested
			// categories are still loaded.
			if (styleProps.Any())
			{
				var category = new MobileStyleCategory(asPrefix);
				foreach (XElement styleProp in styleProps)
				{
					category.setStyle(styleProp.AttributeValue("name"), parseStyleValue(styleProp.AttributeValue("value")));
				}
				// Merges into any category already stored under this prefix, overwriting
				// same-named styles.
				aStyles.setCategory(asPrefix, category);
			}

			string lPrefix = null;
			IEnumerable<XElement> styleCategories = node.Elements("style-category");
			foreach (XElement cat in styleCategories)
			{
				lPrefix = cat.AttributeValue("name");
				if (asPrefix.Length > 0)
				{
					// Names join with dots: button under an empty prefix stays button, and label
					// under button becomes button.label.
					lPrefix = asPrefix + "." + lPrefix;
				}
				loadCategory(aStyles, cat, lPrefix);
			}
		}

		// ###
		private static object parseStyleValue(string asValue)
		{
			// colors in RGB representation start with #
			if ((asValue.Length > 0) && (asValue.Substring(0, 1) == "#"))
			{
				string hexStr = asValue.Substring(1);
				uint hexVal;
				// Hex after the hash is read as a number; #FF8000 gives 0xFF8000, and bad hex
				// gives 0.
				if (!uint.TryParse(hexStr, NumberStyles.HexNumber,
				                   CultureInfo.InvariantCulture, out hexVal))
				{
					hexVal = 0x00;
				}

				return hexVal;
			}

			if ((asValue.Length > 0) && (asValue.Substring(0, 1) == "["))
			{
				// Drops the first and last characters, taking the text as bracketed.
				string s = asValue.Substring(1, asValue.Length - 2);
				string[] comps = s.Split(new[] {','});
				// Any count other than three components leaves the value as the original string.
				if (comps.Length != 3)
				{
					return asValue;
				}

				uint value = 0;
				for (int i = 0; i < 3; i++)
				{
					uint k;
					if (!uint.TryParse(comps[i], out k))
					{
						return asValue;
					}
					// Packs components as 8-bit fields, first component highest: [255,128,0] gives
					// 255 times 65536 plus 128 times 256, which is 16744448, the same as #FF8000.
					value <<= 8;
					value |= k;
				}
				return value;
			}

			return asValue;
		}
	}
}
