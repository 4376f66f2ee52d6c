/*
 * Stores one named group of style values keyed by style name, with typed getters that turn stored
 * values into numbers or packed colours. When a value is missing or cannot be converted, the
 * getters return the caller's default.
 */
using System.Collections.Generic;

namespace Geometry.Core.Style
{
	public class MobileStyleCategory : IMobileStyleCategory
	{
		private readonly string msName;
		readonly Dictionary<string, object> mValues = new Dictionary<string, object>();

		public MobileStyleCategory(string asName)
		{
			msName = asName;
		}

		/// <summary>
		/// Throws KeyNotFoundException for an unknown name, unlike the typed getters.
		/// </summary>
		public virtual object GetStyle(string asName)
		{
			return mValues[asName];
		}


		public virtual double GetNumberStyle(string asName, double adDefault)
		{
			object valObj;

			if (!mValues.TryGetValue(asName, out valObj))
			{
				return adDefault;
			}

			if (null == valObj)
			{
				return adDefault;
			}

			// Doubles are returned as stored. Strings are parsed with the current culture. Any
			// other type, such as a uint colour, falls through and gives the default.
			if (valObj is double)
			{
				return (double) valObj;
			}

			double value = adDefault;

			if ((valObj is string) && !double.TryParse((string) valObj, out value))
			{
				// TryParse leaves value at 0 on failure, so the default is restored here. For
				// example, "abc" with default 5 returns 5, and "12.5" returns 12.5 in a culture
				// that uses a dot.
				value = adDefault;
			}

			return value;
		}

		public virtual double GetNumberStyle(string asName)
		{
			return GetNumberStyle(asName, 0);
		}


		public virtual uint GetColorStyle(string asName, uint anDefault)
		{
			object valObj;

			if (!mValues.TryGetValue(asName, out valObj))
			{
				return anDefault;
			}

			if (null == valObj)
			{
				return anDefault;
			}

			if (valObj is uint)
			{
				return (uint) valObj;
			}

			uint value;

			// Anything that is not a uint is cast to string and parsed as a decimal integer, so
			// "16744448" gives that number, while text in hex gives the default.
			if (!uint.TryParse((string) valObj, out value))
			{
				value = anDefault;
			}

			return value;
		}

		public virtual uint GetColorStyle(string asName)
		{
			return GetColorStyle(asName, 0);
		}


		public virtual IEnumerable<string> StyleNames
		{
			get { return mValues.Keys; }
		}

		public virtual string getName()
		{
			return msName;
		}


		public virtual void setStyle(string asName, object aValue)
		{
			// Adds a new value or overwrites an existing one with the same name.
			mValues[asName] = aValue;
		}
	}
}
