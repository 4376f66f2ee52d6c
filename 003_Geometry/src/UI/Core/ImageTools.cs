/*
 * Renders small preview bitmaps for buttons and pickers: a horizontal styled line, a filled colour
 * swatch, or a single styled point. Each one is drawn into a new ARGB_8888 bitmap of the requested
 * size and returned to the caller.
 */
using System;
using Geometry.Core.Painters;
using Android.Graphics;
using Geometry.Core.Model;

namespace Geometry.UI.Core
{
	public class ImageTools
	{
		public ImageTools ()
		{
		}
		
		/// <summary>
		/// A height of 0 becomes 1 because a bitmap must have positive size; the line spans the
		/// full width at mid-height, e.g. height 6 draws at y 3.
		/// </summary>
		public static Android.Graphics.Bitmap RenderLineStyle(int width, int height, float thickness, LineStyle style, UInt32 clr)
		{
			if (height == 0) {
				height = 1;
			}
			Bitmap picture = Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888);
			Canvas canvas = new Canvas(picture);
			CanvasGraphics gfx = new CanvasGraphics();
			gfx.Context = canvas;
			gfx.LineStyle(thickness, clr);
			Geometry.Core.Painters.PainterUtils.drawLineScreen(gfx, null, 0.0, height / 2, width, height / 2, style);
			return picture;
		}
		
		public static Android.Graphics.Bitmap RenderColorPicker(int width, int height, UInt32 clr)
		{
			Bitmap picture = Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888);
			Canvas canvas = new Canvas(picture);
			Paint paint = new Paint();
			// The swatch fills the whole bitmap with the colour that GetColor returns for clr with
			// a second argument of 1.0.
			paint.Color = new Android.Graphics.Color((int)CanvasGraphics.GetColor(clr, 1.0));
			paint.SetStyle (Paint.Style.Fill);
			canvas.DrawRect (new Rect(0, 0, width, height), paint);
			
			return picture;
		}
		
		/// <summary>
		/// Uses the same height rule as RenderLineStyle; the point is centred, e.g. a 40 by 40
		/// bitmap puts it at 20, 20, drawn at the given size.
		/// </summary>
		public static Android.Graphics.Bitmap RenderPoint(int width, int height, float size, PointStyle style, UInt32 clr)
		{
			if (height == 0) {
				height = 1;
			}
			Bitmap picture = Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888);
			Canvas canvas = new Canvas(picture);
			CanvasGraphics gfx = new CanvasGraphics();
			gfx.Context = canvas;
			gfx.LineStyle(0.0, clr, 0.0);
			Geometry.Core.Painters.PainterUtils.drawStyledPoint(gfx, width / 2, height / 2, style, clr, 0.0, size, 1.0, 
				      false, 1.0, 0.0, 0);
			return picture;
		}
	}
}
