// Stand-in for Android.Locations.Location of Mono.Android.
using System;

namespace Android.Locations
{
	public class Location : Java.Lang.Object
	{
		public double Latitude { get; set; }
		public double Longitude { get; set; }

		/// <summary>Distance in metres on a sphere of the earth's mean radius.</summary>
		public static void DistanceBetween(double startLatitude, double startLongitude, double endLatitude, double endLongitude, float[] results)
		{
			const double R = 6371008.8;
			double f1 = startLatitude * Math.PI / 180, f2 = endLatitude * Math.PI / 180;
			double df = f2 - f1, dl = (endLongitude - startLongitude) * Math.PI / 180;
			double a = Math.Sin(df / 2) * Math.Sin(df / 2) + Math.Cos(f1) * Math.Cos(f2) * Math.Sin(dl / 2) * Math.Sin(dl / 2);
			results[0] = (float)(R * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a)));
		}
	}
}
