// Stand-in for Google Play services maps (Android.Gms.Maps, Android.Gms.Maps.Model): a map without tiles on a Web-Mercator camera.
using System;
using System.Globalization;
using System.Linq;
using Android.Content;
using Android.Gms.Maps.Model;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Gms.Maps.Model
{
	/// <summary>
	/// Imitates the Maps library with a map that has no tiles. A GoogleMap keeps the camera as a
	/// Web-Mercator centre and zoom. AnimateCamera, drags on its MapView and the view's + and −
	/// buttons all change that camera, and it draws only a plain ground with the tile grid, the
	/// equator and the prime meridian. The camera and map type pass through the MapView's saved
	/// instance state.
	/// </summary>
	public sealed class LatLng : Java.Lang.Object
	{
		public LatLng(double latitude, double longitude)
		{
			Latitude = Math.Max(-90, Math.Min(90, latitude));
			Longitude = longitude >= -180 && longitude < 180 ? longitude : ((longitude + 180) % 360 + 360) % 360 - 180;
		}

		public double Latitude { get; private set; }
		public double Longitude { get; private set; }
	}

	/// <summary>The part of the earth a map shows; FarLeft and FarRight are its top corners.</summary>
	public sealed class VisibleRegion : Java.Lang.Object
	{
		/// <summary>
		/// Only the two top corners are kept, unlike the Maps library's VisibleRegion, which also
		/// has the two near corners and a LatLngBounds.
		/// </summary>
		internal VisibleRegion(LatLng farLeft, LatLng farRight) { FarLeft = farLeft; FarRight = farRight; }
		public LatLng FarLeft { get; private set; }
		public LatLng FarRight { get; private set; }
	}
}

namespace Android.Gms.Maps
{
	public static class MapsInitializer
	{
		/// <summary>Readies the maps library; the stand-in has nothing to load.</summary>
		public static void Initialize(Context context) { }
	}

	public sealed class CameraUpdate : Java.Lang.Object
	{
		internal CameraUpdate(LatLng target, float zoom) { Target = target; Zoom = zoom; }
		internal LatLng Target { get; private set; }
		internal float Zoom { get; private set; }
	}

	public sealed class CameraUpdateFactory : Java.Lang.Object
	{
		CameraUpdateFactory() { }
		public static CameraUpdate NewLatLngZoom(LatLng latLng, float zoom) { return new CameraUpdate(latLng, zoom); }
	}

	public sealed class Projection : Java.Lang.Object
	{
		internal Projection(VisibleRegion region) { VisibleRegion = region; }
		public VisibleRegion VisibleRegion { get; private set; }
	}

	/// <summary>
	/// The camera is a centre in world coordinates (0..1 from west to east and from north to south,
	/// Web-Mercator) and a zoom: at zoom z the world is 256 * 2^z dp wide.
	/// </summary>
	public sealed class GoogleMap : Java.Lang.Object
	{
		/// <summary>
		/// The Maps library also defines MapTypeNone (0) and MapTypeTerrain (3), which this stub
		/// lacks.
		/// </summary>
		public const int MapTypeNormal = 1, MapTypeSatellite = 2, MapTypeHybrid = 4;
		internal const float MinZoom = 2, MaxZoom = 21;

		public interface ISnapshotReadyCallback
		{
			void OnSnapshotReady(Bitmap snapshot);
		}

		readonly MapView _view;
		int _mapType = MapTypeNormal;
		double _x = 0.5, _y = 0.5;
		float _zoom = MinZoom;

		internal GoogleMap(MapView view) { _view = view; }

		public int MapType { get { return _mapType; } set { _mapType = value; _view.Invalidate(); } }

		// The stand-in device has no location fix, so no location is shown.
		public bool MyLocationEnabled { get; set; }

		public Projection Projection { get { return new Projection(Region(_view.Width, _view.Height)); } }

		/// <summary>Moves the camera; the stand-in shows no frames between.</summary>
		public void AnimateCamera(CameraUpdate update)
		{
			double lat = Math.Max(-85.05112878, Math.Min(85.05112878, update.Target.Latitude)) * Math.PI / 180;
			_x = (update.Target.Longitude + 180) / 360;
			_y = 0.5 - Math.Log((1 + Math.Sin(lat)) / (1 - Math.Sin(lat))) / (4 * Math.PI);
			_zoom = Math.Max(MinZoom, Math.Min(MaxZoom, update.Zoom));
			_view.Invalidate();
		}

		/// <summary>Calls back on the main thread with a picture of the map (null while the view has no size).</summary>
		public void Snapshot(ISnapshotReadyCallback callback)
		{
			Looper.Main.Post(() =>
			{
				Bitmap bitmap = null;
				if (_view.Width > 0 && _view.Height > 0)
				{
					bitmap = Bitmap.CreateBitmap(_view.Width, _view.Height, Bitmap.Config.Argb8888);
					Draw(new Canvas(bitmap), _view.Width, _view.Height);
				}
				callback.OnSnapshotReady(bitmap);
			}, 0);
		}

		double WorldSize { get { return 256 * Density * Math.Pow(2, _zoom); } }
		float Density { get { return _view.Resources.DisplayMetrics.Density; } }

		static LatLng At(double x, double y)
		{
			y = Math.Max(0, Math.Min(1, y));
			return new LatLng(Math.Atan(Math.Sinh(Math.PI * (1 - 2 * y))) * 180 / Math.PI, x * 360 - 180);
		}

		internal VisibleRegion Region(int width, int height)
		{
			double world = WorldSize, left = _x - width / 2.0 / world, right = _x + width / 2.0 / world, top = _y - height / 2.0 / world;
			return new VisibleRegion(At(left, top), At(right, top));
		}

		internal void Pan(float dx, float dy)
		{
			_x = ((_x - dx / WorldSize) % 1 + 1) % 1;
			_y = Math.Max(0, Math.Min(1, _y - dy / WorldSize));
			_view.Invalidate();
		}

		internal void ZoomBy(float step)
		{
			_zoom = Math.Max(MinZoom, Math.Min(MaxZoom, _zoom + step));
			_view.Invalidate();
		}

		internal string Save() { return string.Join(";", new[] { _x, _y, _zoom, _mapType }.Select(v => v.ToString("R", CultureInfo.InvariantCulture))); }

		internal void Restore(string saved)
		{
			var v = saved.Split(';');
			if (v.Length != 4) return;
			_x = double.Parse(v[0], CultureInfo.InvariantCulture);
			_y = double.Parse(v[1], CultureInfo.InvariantCulture);
			_zoom = (float)double.Parse(v[2], CultureInfo.InvariantCulture);
			_mapType = (int)double.Parse(v[3], CultureInfo.InvariantCulture);
		}

		/// <summary>A plain ground for the map type, with the tile grid and, stronger, the equator and the prime meridian.</summary>
		internal void Draw(Canvas canvas, int width, int height)
		{
			bool dark = _mapType == MapTypeSatellite || _mapType == MapTypeHybrid;
			canvas.DrawColor(dark ? new Color(0x3B, 0x4A, 0x3A) : new Color(0xF2, 0xEF, 0xE9));
			double world = WorldSize, left = _x * world - width / 2.0, top = _y * world - height / 2.0;
			var paint = new Paint { AntiAlias = false };
			// North and south of the mapped world.
			paint.Color = new Color(0xC8, 0xC8, 0xC8);
			if (top < 0) canvas.DrawRect(0, 0, width, (float)-top, paint);
			if (top + height > world) canvas.DrawRect(0, (float)(world - top), width, height, paint);
			if (_mapType == MapTypeSatellite) return;
			double tile = 256 * Density * Math.Pow(2, _zoom - Math.Floor(_zoom));
			paint.StrokeWidth = 1;
			paint.Color = dark ? Color.Argb(70, 255, 255, 255) : Color.Argb(40, 0, 0, 0);
			float top0 = (float)Math.Max(0, -top), bottom0 = (float)Math.Min(height, world - top);
			for (double x = Math.Ceiling(left / tile) * tile - left; x < width; x += tile) canvas.DrawLine((float)x, top0, (float)x, bottom0, paint);
			for (double y = Math.Ceiling(Math.Max(0, top) / tile) * tile - top; y < bottom0; y += tile) canvas.DrawLine(0, (float)y, width, (float)y, paint);
			paint.StrokeWidth = 2 * Density;
			paint.Color = dark ? Color.Argb(140, 255, 255, 160) : Color.Argb(90, 60, 90, 160);
			double equator = world / 2 - top;
			if (equator >= 0 && equator <= height) canvas.DrawLine(0, (float)equator, width, (float)equator, paint);
			for (double x = Math.Ceiling((left - world / 2) / world) * world + world / 2 - left; x < width; x += world) canvas.DrawLine((float)x, top0, (float)x, bottom0, paint);
		}
	}

	/// <summary>Shows a GoogleMap: drag to move it, the + and − buttons zoom it.</summary>
	public class MapView : FrameLayout
	{
		const string SavedCamera = "stand-in.map.camera";
		GoogleMap _map;
		float _lastX, _lastY;
		bool _dragging;

		public MapView(Context context) : base(context) { Init(); }
		public MapView(Context context, IAttributeSet attrs) : base(context, attrs) { Init(); }

		void Init()
		{
			_map = new GoogleMap(this);
			var d = Resources.DisplayMetrics.Density;
			var zoom = new LinearLayout(Context) { Orientation = Orientation.Vertical };
			foreach (var step in new[] { 1f, -1f })
			{
				var button = new Button(Context) { Text = step > 0 ? "+" : "\u2212" };
				button.Click += (s, e) => _map.ZoomBy(step);
				zoom.AddView(button, new LinearLayout.LayoutParams((int)(48 * d), (int)(48 * d)));
			}
			var lp = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, GravityFlags.Bottom | GravityFlags.Right);
			lp.SetMargins(0, 0, (int)(12 * d), (int)(12 * d));
			AddView(zoom, lp);
		}

		public GoogleMap Map { get { return _map; } }

		public void OnCreate(Bundle savedInstanceState)
		{
			var saved = savedInstanceState == null ? null : savedInstanceState.GetString(SavedCamera);
			if (saved != null) _map.Restore(saved);
		}

		public void OnSaveInstanceState(Bundle outState) { outState.PutString(SavedCamera, _map.Save()); }

		// Nothing is loaded or held between these: the map has no tiles.
		public void OnResume() { }
		public void OnPause() { }
		public void OnDestroy() { }
		public void OnLowMemory() { }

		protected override void OnDraw(Canvas canvas) { _map.Draw(canvas, Width, Height); }

		public override bool OnTouchEvent(MotionEvent e)
		{
			switch (e.ActionMasked)
			{
				case MotionEventActions.Down:
					_dragging = true;
					break;
				case MotionEventActions.Move:
					if (_dragging) _map.Pan(e.GetX() - _lastX, e.GetY() - _lastY);
					break;
				default:
					_dragging = false;
					break;
			}
			_lastX = e.GetX();
			_lastY = e.GetY();
			return true;
		}
	}
}
