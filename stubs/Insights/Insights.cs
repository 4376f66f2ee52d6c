// Stand-in for Xamarin Insights (crash and usage reporting): nothing is reported from the stand-in device.
using Android.Content;

namespace Xamarin
{
	public static class Insights
	{
		/// <summary>Starts reporting on a device; the stand-in has no reporting service, so it does nothing.</summary>
		public static void Initialize(string apiKey, Context appContext) { }
	}
}
