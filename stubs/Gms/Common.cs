// Stand-in for Google Play services base and location (Android.Gms.Common, Android.Gms.Location): services that are present but know no location.
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Gms.Common;

namespace Android.Gms.Common
{
	public sealed class ConnectionResult : Java.Lang.Object
	{
		public const int Success = 0;
		ConnectionResult() { }
	}

	public interface IGooglePlayServicesClientConnectionCallbacks
	{
		void OnConnected(Bundle connectionHint);
		void OnDisconnected();
	}

	public interface IGooglePlayServicesClientOnConnectionFailedListener
	{
		void OnConnectionFailed(ConnectionResult result);
	}

	public sealed class GooglePlayServicesUtil : Java.Lang.Object
	{
		GooglePlayServicesUtil() { }

		/// <summary>The stand-in device has the services.</summary>
		public static int IsGooglePlayServicesAvailable(Context context) { return ConnectionResult.Success; }

		/// <summary>A dialog telling that the services can't be used.</summary>
		public static Dialog GetErrorDialog(int errorCode, Activity activity, int requestCode)
		{
			return new Android.Support.V7.App.AlertDialog.Builder(activity).SetMessage("Play services cannot be used (error " + errorCode + ").").Create();
		}
	}
}

namespace Android.Gms.Location
{
	/// <summary>Connects at once, on the main thread; the stand-in device has no location fix.</summary>
	public class LocationClient : Java.Lang.Object
	{
		readonly IGooglePlayServicesClientConnectionCallbacks _callbacks;

		public LocationClient(Context context, IGooglePlayServicesClientConnectionCallbacks connectionCallbacks, IGooglePlayServicesClientOnConnectionFailedListener connectionFailedListener)
		{
			_callbacks = connectionCallbacks;
		}

		public void Connect() { Looper.Main.Post(() => _callbacks.OnConnected(null), 0); }

		public Android.Locations.Location LastLocation { get { return null; } }
	}
}
