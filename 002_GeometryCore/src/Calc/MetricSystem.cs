/*
 * Converts and labels lengths and areas for one metric-or-imperial setting held in the static
 * Kind. FromMeters and ToMeters convert between meters and the current units.
 * PreferrablePresentation decides when to switch to the larger unit, and ToLargerUnits and
 * FromLargerUnits rescale between base and larger units. GetUnitsSuffix returns the matching label
 * from suffix strings read once in the static constructor.
 */
using Geometry.Core.Resources;
using Common.Core.Resources;

namespace Geometry.Core.Calc
{
	public static class MetricSystem
	{
		private static MetricSystemKind _kind;

		private const double FootPerMeter = 3.28084;
		private const double FootPerMile = 5280.0;

		private static string _suffixFeet;
		private static string _suffixMeters;
		private static string _suffixMiles;
		private static string _suffixKilometers;

		/// <summary>
		/// Runs once, on first use of the class, so the four suffix strings are cached and later
		/// resource changes are not picked up.
		/// </summary>
		static MetricSystem()
		{
			_suffixFeet = ResourceManager.Instance.getString(string.Empty, CoreResourceId.SuffixFeet, new string[0]);
			_suffixMeters = ResourceManager.Instance.getString(string.Empty, CoreResourceId.SuffixMeters, new string[0]);
			_suffixMiles = ResourceManager.Instance.getString(string.Empty, CoreResourceId.SuffixMiles, new string[0]);
			_suffixKilometers = ResourceManager.Instance.getString(string.Empty, CoreResourceId.SuffixKilometers, new string[0]);
		}

		public static MetricSystemKind Kind
		{
			get { return _kind; }
			set { _kind = value; }
		}

		/// <summary>
		/// In imperial mode, distances are multiplied by the foot factor once and any other kind
		/// twice: 10 m becomes 32.8 ft, and 10 square meters becomes about 107.6 square feet.
		/// </summary>
		public static double FromMeters(double meters, MeasureUnitKind kind)
		{
			if (Kind == MetricSystemKind.Metric)
				return meters;
			if (kind == MeasureUnitKind.Distance)
				return meters * FootPerMeter;
			return meters * FootPerMeter * FootPerMeter;
		}

		public static double ToMeters(double meters)
		{
			// Divides once by the foot factor, whatever the quantity; metric values pass through
			// unchanged.
			return Kind == MetricSystemKind.Metric ? meters : meters / FootPerMeter;
		}

		public static MetricPresentation PreferrablePresentation(double units, MeasureUnitKind kind)
		{
			// Ignores the unit kind; only values strictly above 9999 switch, so 9999 stays Normal
			// and 10000 becomes Large.
			return units > 9999.0 ? MetricPresentation.Large : MetricPresentation.Normal;
		}

		public static double ToLargerUnits(double units, MeasureUnitKind metricKind)
		{
			double divisor = LargeMetricDivisor;
			// Areas use the squared divisor, for example 1,000,000 square meters per square
			// kilometer, while imperial distances use 5280, so 15840 ft becomes 3 miles.
			if (metricKind == MeasureUnitKind.Area)
				divisor *= divisor;
			return units / divisor;
		}

		public static double FromLargerUnits(double units, MeasureUnitKind metricKind)
		{
			double divisor = LargeMetricDivisor;
			if (metricKind == MeasureUnitKind.Area)
				divisor *= divisor;
			return units * divisor;
		}

		private static double LargeMetricDivisor
		{
			get {
				double divisor;
				if (Kind == MetricSystemKind.Metric)
					divisor = 1000.0;
				else
					divisor = FootPerMile;
				return divisor;
			}
		}

		public static string GetUnitsSuffix(MetricPresentation p)
		{
			if (p == MetricPresentation.Large)
				return LargeUnitsSuffix;
			return UnitsSuffix;
		}

		public static string UnitsSuffix
		{
			get { return Kind == MetricSystemKind.Metric ? _suffixMeters : _suffixFeet; }
		}

		public static string LargeUnitsSuffix
		{
			get { return Kind == MetricSystemKind.Metric ? _suffixKilometers : _suffixMiles; }
		}
	}
}
