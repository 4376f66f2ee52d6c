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
		public const int Success = 0, ServiceMissing = 1, ServiceVersionUpdateRequired = 2, ServiceDisabled = 3;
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

		/// <summary>A dialog telling what is wrong with the services; null for Success.</summary>
		public static Dialog GetErrorDialog(int errorCode, Activity activity, int requestCode)
		{
			if (errorCode == ConnectionResult.Success) return null;
			return new ErrorDialog(activity, errorCode);
		}

		sealed class ErrorDialog : AlertDialog
		{
			public ErrorDialog(Context context, int errorCode) : base(context)
			{
				SetTitle("Google Play services");
				SetMessage(errorCode == ConnectionResult.ServiceMissing ? "This app needs Google Play services, which this device lacks."
					: errorCode == ConnectionResult.ServiceVersionUpdateRequired ? "This app needs a newer Google Play services."
					: errorCode == ConnectionResult.ServiceDisabled ? "This app needs Google Play services, which is turned off."
					: "Google Play services cannot be used (error " + errorCode + ").");
				SetButton(DialogButtonType.Positive, "OK", null);
			}
		}
	}
}

namespace Android.Gms.Location
{
	/// <summary>Connects at once, on the main thread; the stand-in device has no location fix.</summary>
	public class LocationClient : Java.Lang.Object
	{
		readonly IGooglePlayServicesClientConnectionCallbacks _callbacks;
		bool _connected, _connecting;

		public LocationClient(Context context, IGooglePlayServicesClientConnectionCallbacks connectionCallbacks, IGooglePlayServicesClientOnConnectionFailedListener connectionFailedListener)
		{
			_callbacks = connectionCallbacks;
		}

		public void Connect()
		{
			if (_connected || _connecting) return;
			_connecting = true;
			Looper.Main.Post(() =>
			{
				_connecting = false;
				_connected = true;
				_callbacks.OnConnected(null);
			}, 0);
		}

		public Android.Locations.Location LastLocation
		{
			get
			{
				if (!_connected) throw new Java.Lang.IllegalStateException("Not connected. Call Connect() and wait for OnConnected() to be called.");
				return null;
			}
		}
	}
}
