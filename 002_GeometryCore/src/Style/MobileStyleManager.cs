/*
 * Holds style categories by name and answers typed lookups by category and style name. Unknown
 * categories give null or the caller's default. Categories are filled by merging: setCategory
 * copies every value of a given category into the stored one, so repeated loads layer their values
 * over earlier ones.
 */
using System.Collections.Generic;


namespace Geometry.Core.Style
{
	/// <summary>
	/// Summary description for MobileStyleManager.
	/// </summary>
	public class MobileStyleManager : IMobileStyleManager
	{
		/// <summary>
		/// Stored categories by name; entries are created only through setCategory.
		/// </summary>
		private readonly Dictionary<string, MobileStyleCategory> maCategories = new Dictionary<string, MobileStyleCategory>();
		private string msThemeId = string.Empty;

		public MobileStyleManager()
		{
			msThemeId = string.Empty;
		}

		// Application styles:

		public virtual object GetStyle(string asCategory, string asName)
		{
			IMobileStyleCategory cat = GetCategory(asCategory);

			if (null != cat)
			{
				// An unknown category gives null, but a known category with an unknown style name
				// throws from the category's own lookup.
				return cat.GetStyle(asName);
			}

			return null; // default value
		}

		public virtual double GetNumberStyle(string asCategory, string asName, double adDefault = 0)
		{
			IMobileStyleCategory cat = GetCategory(asCategory);

			if (null != cat)
			{
				return cat.GetNumberStyle(asName, adDefault);
			}

			return adDefault;
		}

		public virtual uint GetColorStyle(string asCategory, string asName, uint anDefault = 0)
		{
			IMobileStyleCategory cat = GetCategory(asCategory);

			if (null != cat)
			{
				return cat.GetColorStyle(asName, anDefault);
			}

			return anDefault;
		}

		public virtual IMobileStyleCategory GetCategory(string asCategory)
		{
			MobileStyleCategory cat;
			// A missing key leaves cat null, so the result is null instead of an exception.
			maCategories.TryGetValue(asCategory, out cat);
			return cat;
		}


		public virtual string ThemeId
		{
			get { return msThemeId; }
			set { msThemeId = value; }
		}

		/// <summary>
		/// Lower-case variants always use a default of 0.
		/// </summary>
		public virtual double getNumberStyle(string asCategory, string asName)
		{
			return GetNumberStyle(asCategory, asName);
		}

		public virtual uint getColorStyle(string asCategory, string asName)
		{
			return GetColorStyle(asCategory, asName);
		}


		public virtual void setCategory(string asCategory, IMobileStyleCategory aCategory)
		{
			MobileStyleCategory ssCat;
			if (!maCategories.TryGetValue(asCategory, out ssCat))
			{
				// The new category is named by asCategory, not by the incoming category's own
				// name.
				ssCat = new MobileStyleCategory(asCategory);
				maCategories[asCategory] = ssCat;
			}

			IEnumerable<string> names = aCategory.StyleNames;
			foreach (string name in names)
			{
				// Values are copied one by one, so later changes to aCategory do not reach this
				// manager unless setCategory is called again.
				ssCat.setStyle(name, aCategory.GetStyle(name));
			}
		}
	}
}
