/*
 * Starts either a system image chooser or the map selection activity under two request codes, and
 * turns the matching result into an ImageGraphObject placed at the paper origin. The host activity
 * must pass its results to HandleActivityResult, which returns false for cancelled or unrelated
 * requests so other handlers can take them. A picked map replaces any earlier map and recalibrates
 * the converter's MetersPerUnit from the map's width.
 */
using System;
using System.Drawing;
using System.IO;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Geometry.Core.Model;
using Geometry.Core.UI;
using Geometry.UI.Activities;
using Android.Runtime;
using Android;

namespace Geometry.UI.Core
{
	public class ImagePickerController
	{
		private Activity _activity;
		private GraphPaperView _view;
		private const int ImagePickerResult = 10;
		private const int MapPickerResult = 11;

		public ImagePickerController (Activity activity, GraphPaperView view)
		{
			_activity = activity;
			_view = view;
		}

		public void ShowImagePicker ()
		{
			var intent = new Intent ();
			intent.SetType ("image/*");
			intent.SetAction (Intent.ActionGetContent);
			_activity.StartActivityForResult (Intent.CreateChooser (intent, "Select photo"), ImagePickerResult);
		}

		public void ShowMapPicker ()
		{
			var intent = new Intent (_activity, typeof(SelectMapActivity));
			_activity.StartActivityForResult (intent, MapPickerResult);
		}


		public bool HandleActivityResult (int requestCode, Result resultCode, Intent data)
		{
			if (resultCode == Result.Canceled) {
				return false;
			}

			if (requestCode != ImagePickerResult && requestCode != MapPickerResult) {
				return false;
			}

			var imageObject = new ImageGraphObject ();

			// The image keeps the converter scale that is in effect when it is inserted.
			imageObject.Scale = _view.Paper.Converter.Scale;
			Android.Graphics.Bitmap bitmap;

			bool map = requestCode == MapPickerResult;

			try {
				var stream = _activity.ContentResolver.OpenInputStream (data.Data);
				bitmap = Android.Graphics.BitmapFactory.DecodeStream (stream);
				if (bitmap == null) {
					// A result that cannot be decoded is still reported as handled, but nothing is
					// added.
					return true;
				}
				imageObject.ImageObject = bitmap;
			} catch (global::System.Exception) {
				return true;
			}

			imageObject.Kind = map ? ImageKind.Map : ImageKind.Image;

			imageObject.Origin.X = 0;
			imageObject.Origin.Y = 0;

			if (map) {
				// Remove previous map
				GraphPaperTools.RemoveMap (_view.Paper);
			}

			_view.Paper.AddObject (imageObject);

			_view.Paper.Instruments.DefaultInstrument ();

			if (map) {
				double scale = data.GetFloatExtra ("stem.mapscale", 1.0f);
				var mapWidth = _view.Paper.Converter.ScreenDistanceToLogical (bitmap.Width);
				// The extra gives the metres spanned by the whole map width, or 1 when it is
				// absent. For example, 500 over a width of 10 logical units gives 50 metres per
				// unit.
				_view.Paper.Converter.MetersPerUnit = scale / mapWidth;
				_view.Paper.ApplyMetricSystem ();
				_view.Invalidate ();
			}
			return true;
		}

		public static byte[] ReadFully (Stream input)
		{
			// Copies the stream in 16 KB chunks until Read returns 0, then returns every byte
			// read.
			byte[] buffer = new byte[16 * 1024];
			using (MemoryStream ms = new MemoryStream ()) {
				int read;
				while ((read = input.Read (buffer, 0, buffer.Length)) > 0) {
					ms.Write (buffer, 0, read);
				}
				return ms.ToArray ();
			}
		}
	}
}
