/*
 * Shows a Google map in a dialog-themed activity and returns a picture of the area the user chose.
 * The action bar list switches between hybrid, normal and satellite map types. If Play Services is
 * available, a LocationClient connects, and OnConnected moves the camera to the last known
 * position. Tapping Done requests a snapshot. OnSnapshotReady writes the snapshot as a PNG, puts
 * its file URI and the visible width in meters into the result intent, and finishes with Ok.
 * Lifecycle callbacks are forwarded to the MapView, as that view requires.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Locations;
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using Geometry.UI.Core;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Gms.Common;
using Android.Util;
using Java.IO;
using System.IO;
using Android.Gms.Location;

namespace Geometry.UI.Activities
{
    /// <summary>
    /// Activity used to select which site to use for the image map
    /// </summary>
    [Activity(Label = "SelectMapActivity", Theme = "@style/AppTheme.Light")]
    public class SelectMapActivity : BaseActivity, IGooglePlayServicesClientConnectionCallbacks, 
        IGooglePlayServicesClientOnConnectionFailedListener, Android.Support.V7.App.ActionBar.IOnNavigationListener, 
        GoogleMap.ISnapshotReadyCallback
    {
        /// <summary>
        /// The view is looked up on every access, so it only resolves after SetContentView has run
        /// in OnCreate.
        /// </summary>
        MapView MapView
        {
            get { return FindViewById<MapView>(Resource.Id.map);  }
        }
        /// <summary>
        /// This request code is passed to the Play Services error dialog. OnActivityResult checks
        /// for it before retrying the connection.
        /// </summary>
        const int ConnectionFailureResult = 0;
        LocationClient _location;

        /// <summary>
        /// These must be in the same order as the navigation list items (hybrid, map, satellite);
        /// a selection picks this array's entry at the same index.
        /// </summary>
        static readonly int[] MapTypes = new int[] { GoogleMap.MapTypeHybrid, GoogleMap.MapTypeNormal, GoogleMap.MapTypeSatellite };
        /// <summary>
        /// Extra key under which OnSnapshotReady stores the visible map width in meters, as a
        /// float.
        /// </summary>
        public const string MetersPerWidth = "stem.mapscale";
        /// <summary>
        /// Every snapshot is written to this one name in FilesDir, so each new snapshot replaces
        /// the previous file.
        /// </summary>
        const string BitmapFile = "__map.png";
        /// <summary>
        /// This flag is set while a snapshot is pending, so repeated Done taps start only one
        /// snapshot. OnSnapshotReady clears it.
        /// </summary>
        private bool _waitingSnapshot;

        public SelectMapActivity()
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetTheme(Resource.Style.GeometryDialog);

            Title = GetString(Resource.String.select_map_type);

            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.NavigationMode = Android.Support.V7.App.ActionBar.NavigationModeList;

            // Create an ArrayAdapter using the string array and a default spinner layout.
            var list = new ArrayAdapter<string>(this, global::Android.Resource.Layout.SimpleDropDownItem1Line,
                new string[] {Resources.GetString(Resource.String.map_hybrid),
                               Resources.GetString(Resource.String.map_map),
                               Resources.GetString(Resource.String.map_satellite)});

            // Set the spinner's adapter
            SupportActionBar.SetListNavigationCallbacks(list, this);
            SupportActionBar.SetSelectedNavigationItem(0);
        
            // Initializes the Maps API so that classes such as CameraUpdateFactory can be used
            // before the map is shown.
            MapsInitializer.Initialize(this);

            // Create your application here
            SetContentView(Resource.Layout.select_map);
            var map = MapView;
            // Passes the saved bundle to the MapView so it can restore its own state, which
            // OnSaveInstanceState stored.
            map.OnCreate(bundle);

            var t = Toast.MakeText(this, Resource.String.select_map_instructions, ToastLength.Long);
            t.Show();

            // location services use play services
            LocationClient location = new LocationClient(this, this, this);
            _location = location;

            int code = GooglePlayServicesUtil.IsGooglePlayServicesAvailable(this);
            if (code == ConnectionResult.Success)
            {
                // The my-location layer is turned on only when the Play Services check succeeds.
                map.Map.MyLocationEnabled = true;
                location.Connect();
            }
            else
            {
                // show error
                Dialog dialog = GooglePlayServicesUtil.GetErrorDialog(code, this, ConnectionFailureResult);
                // GetErrorDialog can return null for errors the user cannot resolve. In that case
                // nothing is shown and no retry follows.
                if (dialog != null)
                    dialog.Show();
            }
        }

        /// <summary>
        /// itemPosition indexes MapTypes, so position 2 (satellite) gives
        /// GoogleMap.MapTypeSatellite.
        /// </summary>
        public bool OnNavigationItemSelected(int itemPosition, long itemId)
        {
            //change the map type based on the user selection.
            MapView.Map.MapType = MapTypes[itemPosition];
            return true;
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // The connection is retried only when the error-resolution activity reports Ok for
            // this request code.
            if (resultCode == Result.Ok && requestCode == ConnectionFailureResult)
            {
                // try again
                _location.Connect();
            }

            base.OnActivityResult(requestCode, resultCode, data);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.select_map, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.selection_done)
            {
                FinishWithResult(true);
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Passing true takes the snapshot path, which finishes later in OnSnapshotReady. Passing
        /// false finishes at once with Canceled.
        /// </summary>
        void FinishWithResult(bool result)
        {
            if (result)
            {
                if (!_waitingSnapshot)
                {
                    _waitingSnapshot = true;
                    MapView.Map.Snapshot(this);
                }
            }
            else
            {
                var data = new Intent(this, typeof(MainActivity));
                SetResult(Result.Canceled, data);
                Finish();
            }
        }

        public void OnSnapshotReady(Bitmap bmp)
        {
            _waitingSnapshot = false;
            // With a null bitmap the activity stays open, and since the flag is already cleared,
            // the user can tap Done again.
            if (bmp == null) return;

            var data = new Intent(this, typeof(MainActivity));

            byte[] bytes = null;
            try
            {
                Java.IO.File file = new Java.IO.File(FilesDir, BitmapFile);
             
                using (MemoryStream stream = new MemoryStream())
                {
                    // PNG is lossless, so the quality argument of 100 has no effect.
                    bmp.Compress(Bitmap.CompressFormat.Png, 100, stream);
                    bytes = stream.ToArray();
                }
                System.IO.File.WriteAllBytes(file.AbsolutePath, bytes);
                data.SetDataAndType(Android.Net.Uri.FromFile(file), "application/octet-stream");

                // compute the map scale from maps view
                var bounds = MapView.Map.Projection.VisibleRegion;
                var left = bounds.FarLeft;
                var right = bounds.FarRight;

                // the map is proportional, so just compute width
                float[] results = new float[3];
                // DistanceBetween writes the distance in meters to results[0]. Because FarLeft and
                // FarRight are the two far corners, this measures the width along the far edge of
                // the visible region.
                Location.DistanceBetween(left.Latitude, left.Longitude, right.Latitude, right.Longitude, results);
                data.PutExtra(MetersPerWidth, results[0]);
            }
            catch (Exception ex)
            {
                // If writing fails, the exception is only logged, and the activity still finishes
                // with Ok. The intent may then lack the URI or the scale extra.
                Console.WriteLine(ex.Message);
            }
            SetResult(Result.Ok, data);
            Finish();
        }

        protected override void OnResume()
        {
            base.OnResume();
            MapView.OnResume();
        }

        protected override void OnPause()
        {
            base.OnPause();
            MapView.OnPause();
        }

        protected override void OnDestroy()
        {
            // MapView.OnDestroy is called before base.OnDestroy, the reverse of the order used in
            // OnResume and OnLowMemory.
            MapView.OnDestroy();
            base.OnDestroy();

        }

        public override void OnLowMemory()
        {
            base.OnLowMemory();
            MapView.OnLowMemory();
        }

        public void OnConnected(Bundle dataBundle)
        {
            // LastLocation is null when no fix is known, and then the camera stays where it is.
            // Otherwise it animates to zoom level 17.
            Android.Locations.Location myLoc = _location.LastLocation;
            if (myLoc != null) {
                LatLng myPos = new LatLng(myLoc.Latitude, myLoc.Longitude);
                CameraUpdate camPos = CameraUpdateFactory.NewLatLngZoom(myPos, 17);
                MapView.Map.AnimateCamera(camPos);
            }
        }

        public void OnDisconnected()
        {
        }

        public void OnConnectionFailed(ConnectionResult connectionResult)
        {
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            // Lets the MapView write its state into the bundle that OnCreate later passes back
            // through map.OnCreate.
            MapView.OnSaveInstanceState(outState);
        }
   }
}
