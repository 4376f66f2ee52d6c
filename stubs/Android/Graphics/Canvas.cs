// Stand-in for Android.Graphics.Canvas of Mono.Android: draws through SkiaSharp.
using SkiaSharp;

namespace Android.Graphics
{
	public class Canvas : Java.Lang.Object
	{
		readonly SKCanvas _canvas;
		readonly Bitmap _bitmap;
		readonly int _width;
		readonly int _height;

		/// <summary>A canvas that draws into the bitmap's own pixels.</summary>
		public Canvas(Bitmap bitmap)
		{
			_bitmap = bitmap;
			_canvas = new SKCanvas(bitmap.Native);
			_width = bitmap.Width;
			_height = bitmap.Height;
		}

		/// <summary>Wraps a canvas of another surface (a window, a PDF page).</summary>
		internal Canvas(SKCanvas canvas, int width, int height)
		{
			_canvas = canvas;
			_width = width;
			_height = height;
		}

		internal SKCanvas Native { get { return _canvas; } }

		// Set for a canvas whose drawing is played back later (a PDF page): bitmaps are then copied.
		internal bool Records { get; set; }

		internal SKPaint Sk(Paint paint) { return paint == null ? null : paint.ToSK(Records); }

		public int Width { get { return _width; } }
		public int Height { get { return _height; } }

		public int Save() { return _canvas.Save(); }
		public void Restore() { _canvas.Restore(); }
		public void Translate(float dx, float dy) { _canvas.Translate(dx, dy); }
		public void Scale(float sx, float sy) { _canvas.Scale(sx, sy); }

		// True while the clip left is not empty.
		public bool ClipRect(float left, float top, float right, float bottom)
		{
			_canvas.ClipRect(new SKRect(left, top, right, bottom), SKClipOperation.Intersect, false);
			return !_canvas.IsClipEmpty;
		}

		public bool ClipRect(Rect rect) { return ClipRect(rect.Left, rect.Top, rect.Right, rect.Bottom); }

		public void DrawColor(Color color) { _canvas.DrawColor(color.ToSK(), SKBlendMode.SrcOver); }

		public void DrawLine(float startX, float startY, float stopX, float stopY, Paint paint) { _canvas.DrawLine(startX, startY, stopX, stopY, Sk(paint)); }
		public void DrawRect(float left, float top, float right, float bottom, Paint paint) { _canvas.DrawRect(new SKRect(left, top, right, bottom), Sk(paint)); }
		public void DrawRect(Rect r, Paint paint) { _canvas.DrawRect(r.ToSK(), Sk(paint)); }
		public void DrawRoundRect(RectF rect, float rx, float ry, Paint paint) { _canvas.DrawRoundRect(rect.ToSK(), rx, ry, Sk(paint)); }
		public void DrawCircle(float cx, float cy, float radius, Paint paint) { _canvas.DrawCircle(cx, cy, radius, Sk(paint)); }
		public void DrawPath(Path path, Paint paint) { _canvas.DrawPath(path.Native, Sk(paint)); }

		/// <summary>y is the baseline; x is placed by paint.TextAlign.</summary>
		public void DrawText(string text, float x, float y, Paint paint)
		{
			if (string.IsNullOrEmpty(text))
				return;
			_canvas.DrawText(text, x, y, paint.SkAlign, paint.Font, Sk(paint));
		}

		public void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint)
		{
			using (SKImage image = bitmap.ToImage(Records))
			{
				_canvas.DrawImage(image, left, top, Paint.SamplingFor(paint), Sk(paint));
			}
		}

		/// <summary>Draws the src part of the bitmap (all of it when src is null) scaled into dst.</summary>
		public void DrawBitmap(Bitmap bitmap, Rect src, RectF dst, Paint paint)
		{
			using (SKImage image = bitmap.ToImage(Records))
			{
				SKRect from = src == null ? new SKRect(0, 0, bitmap.Width, bitmap.Height) : src.ToSK();
				_canvas.DrawImage(image, from, dst.ToSK(), Paint.SamplingFor(paint), Sk(paint));
			}
		}

		public void DrawBitmap(Bitmap bitmap, Matrix matrix, Paint paint)
		{
			using (SKImage image = bitmap.ToImage(Records))
			{
				_canvas.Save();
				_canvas.Concat(matrix.Native);
				_canvas.DrawImage(image, 0, 0, Paint.SamplingFor(paint), Sk(paint));
				_canvas.Restore();
			}
		}
	}
}
