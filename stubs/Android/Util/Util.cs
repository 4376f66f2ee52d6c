// Stand-in for Android.Util of Mono.Android.
using System;
using System.Collections.Generic;

namespace Android.Util
{
	public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2, Pt = 3, In = 4, Mm = 5 }

	/// <summary>The stand-in screen's size and density.</summary>
	public class DisplayMetrics : Java.Lang.Object
	{
		public int WidthPixels { get; set; }
		public int HeightPixels { get; set; }
		public float Density { get; set; }
		public float ScaledDensity { get; set; }
		public int DensityDpi { get; set; }
	}

	/// <summary>The attributes of a view's tag in a layout file.</summary>
	public interface IAttributeSet
	{
		string GetAttributeValue(string name);
	}

	public class SparseBooleanArray : Java.Lang.Object
	{
		readonly SortedDictionary<int, bool> _values = new SortedDictionary<int, bool>();
		public void Put(int key, bool value) { _values[key] = value; }
		public bool Get(int key) { bool v; return _values.TryGetValue(key, out v) && v; }
		public int Size() { return _values.Count; }
		public int KeyAt(int index) { return new List<int>(_values.Keys)[index]; }
		public bool ValueAt(int index) { return new List<bool>(_values.Values)[index]; }
	}

	public class TypedValue : Java.Lang.Object
	{
		public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics)
		{
			switch (unit)
			{
				case ComplexUnitType.Dip: return value * metrics.Density;
				case ComplexUnitType.Sp: return value * metrics.ScaledDensity;
				// Points, inches and millimetres use DensityDpi in this stub, while Android uses
				// the metrics' exact horizontal dpi, Xdpi.
				case ComplexUnitType.Pt: return value * metrics.DensityDpi / 72f;
				case ComplexUnitType.In: return value * metrics.DensityDpi;
				case ComplexUnitType.Mm: return value * metrics.DensityDpi / 25.4f;
				default: return value;
			}
		}
	}
}
