/*
 * Implements IGraphics on an Android Canvas, so the shared painters can draw shapes, paths, arcs,
 * images and text through one reused Paint. Shapes are either drawn at once or, with bBuildPath
 * set, added to _path, which FillPath or FillImagePath then draws and clears. BeginFill, EndFill
 * and LineStyle set flags that UpdatePaint turns into the paint style. Scratch objects (_rcF, _rc,
 * _textPaint, _textSize) are reused across calls, so each call overwrites what the last one left
 * in them.
 */
namespace Geometry.UI.Core
{
	using System;
	using Android.Graphics;
	using Android.Text;
	using Common.Core.UI;
	using Geometry.Core.Model;
	using Geometry.Core.Painters;
	using Geometry.Core.UI;
	using Geometry.Core.Calc;

	public class CanvasGraphics : IGraphics
	{
		private Paint _paint;
		private Canvas _canvas;
		/// <summary>
		/// Set by BeginFill and cleared by EndFill, FillPath and FillImagePath; UpdatePaint
		/// combines it with _paintStroke to choose the paint style.
		/// </summary>
		private bool _paintFill;
		/// <summary>
		/// Starts true so that plain drawing strokes by default; LineStyle turns it off when alpha
		/// or thickness is zero or less.
		/// </summary>
		private bool _paintStroke = true;
		private Path _path = new Path ();
		/// <summary>
		/// Current pen position, set by MoveTo and LineTo, so that LineTo can draw a segment from
		/// the last point when it is not building a path.
		/// </summary>
		private float _startX;
		private float _startY;
		/// <summary>
		/// Origin of the last DrawRect, which FillImagePath uses as the top-left corner of the
		/// image.
		/// </summary>
		private float _rectX;
		private float _rectY;
		private RectF _rcF = new RectF ();
		private Paint _textPaint = new Paint ();
		private Rect _rc = new Rect ();
		private Size _textSize = new Size (0, 0);
		/// <summary>
		/// Base text size, scaled by Density and by the label's SizeFactor in BuildTextPaint.
		/// </summary>
		private const float DefaultTextSize = 14.0f;

		public CanvasGraphics ()
		{
			_paint = new Paint ();
			Density = 1.0f;
		}

		#region IGraphics implementation

		public Canvas Context { 
			get { return _canvas;} 
			set { _canvas = value;} 
		}

		public float Density { get; set; }

		public void Clear ()
		{
			_paint.Reset ();
		}

		public void BeginFill (uint anColor, double adAlpha = 1)
		{
			_paintFill = true;
			UpdatePaint ();
			_paint.Color = GetColor (anColor, adAlpha);
		}

		public bool IsFeatureSupported (GraphicsFeature feature)
		{
			if (feature == GraphicsFeature.FillText){
				return true;
			}
			return false;
		}

		public void EndFill ()
		{
			_paintFill = false;
			UpdatePaint ();
		}

		void UpdatePaint ()
		{
			Paint.Style style = Paint.Style.Stroke;
			// Fill and stroke together give FillAndStroke, fill alone gives Fill, and every other
			// case, including neither flag, falls back to Stroke.
			if (_paintFill && _paintStroke) {
				style = Paint.Style.FillAndStroke;
			} else  if (_paintFill && !_paintStroke) {
				style = Paint.Style.Fill;
			}
			_paint.SetStyle (style);
		}

		private static Android.Graphics.Color _clr = new Android.Graphics.Color();

		public static Android.Graphics.Color GetColor (uint anColor, double adAlpha = 1)
		{
			// The alpha fraction is scaled to a byte and the 0xRRGGBB value is split into
			// channels; for example 0x3366CC at alpha 0.5 gives A=127 (127.5 truncated), R=0x33,
			// G=0x66, B=0xCC.
			_clr.A = (byte)(adAlpha * 255);
			_clr.R = (byte) ((anColor >> 16) & 0xFF);
			_clr.G = (byte) ((anColor >> 8) & 0xFF);
			_clr.B = (byte) ((anColor) & 0xFF);

			return _clr;
		}
		public static uint GetRGB (Android.Graphics.Color clr)
		{
			// Inverse of GetColor for the colour channels only; alpha is dropped, so the result
			// always has zero in its top byte.
			return (((uint)clr.R) << 16 | (((uint)clr.G) << 8) | clr.B);
		}


		public void LineStyle (double thickness, uint color, double alpha = 1, bool pixelHinting = false, string scaleMode = null, CapsStyle caps = CapsStyle.Round, JointStyle joints = JointStyle.Round)
		{
			// A zero or negative alpha or thickness turns stroking off, and in that case the paint
			// colour is left as it was.
			_paintStroke = alpha > 0 && thickness > 0;
			UpdatePaint ();
			if (_paintStroke) {
				_paint.Color = GetColor (color, alpha);
			}

			// Antialiasing is only ever added here, never removed; only Clear, through
			// Paint.Reset, drops the flag again.
			if (!UseFastRendering)
				_paint.Flags = _paint.Flags | PaintFlags.AntiAlias;

			Paint.Cap lineCaps;
			switch (caps) {
			case CapsStyle.Round:
				lineCaps = Paint.Cap.Round;
				break;
			case CapsStyle.Square:
				lineCaps = Paint.Cap.Square;
				break;
			default:
				lineCaps = Paint.Cap.Butt;
				break;
			}
			_paint.StrokeCap = lineCaps;
			Paint.Join lineJoin;
			switch(joints) {
			case JointStyle.Round:
				lineJoin = Paint.Join.Round;
				break;
			case JointStyle.Bevel:
				lineJoin = Paint.Join.Bevel;
				break;
			case JointStyle.Miter:
				lineJoin = Paint.Join.Miter;
				break;
			default:
				lineJoin = Paint.Join.Round;
				break;
			}
			_paint.StrokeJoin = lineJoin;
			_paint.StrokeWidth = (float)thickness;
			Thickness = thickness;
		}

		public double Thickness { get; set; }

		public void SetLineDash (double phase, float[] lengths)
		{
			// Passing null lengths removes any dash effect, which makes lines solid again.
			_paint.SetPathEffect (lengths != null? new DashPathEffect (lengths, (float)phase) : null);
		}

		public void SetLineDash (LineStyle style, double width)
		{
			if (style.Parts.Length > 0) {
				// Each dash part is a multiple of a base length that grows with screen density and
				// line width; with Density 2 and width 1 the base is 5, so parts {2, 1} give
				// dashes {10, 5}.
				float minLen = (float)(2.0f * this.Density + width);

				float[] dash = new float[style.Parts.Length];

				for (int i = 0; i< dash.Length; i++) {
					dash [i] = minLen * style.Parts [i];
				}

				SetLineDash (0, dash);
			} else {
				SetLineDash (0, null);
			}
		}

		public void MoveTo (double x, double y)
		{
			_path.MoveTo ((float)x, (float)y);
			_startX = (float)x;
			_startY = (float)y;
		}

		public void LineTo (double x, double y, bool bBuildPath = false)
		{
			// When building a path the segment is only recorded; otherwise it is drawn at once
			// from the stored pen position to (x, y).
			if (bBuildPath){
				_path.LineTo((float)x, (float)y);
			} else if (_path != null) {
				_canvas.DrawLine (_startX, _startY, (float)x, (float)y, _paint);
			}
			_startX = (float)x;
			_startY = (float)y;
		}

		public void DrawRect (double x, double y, double width, double height, bool bBuildPath = false)
		{
			_rectX = (float)x;
			_rectY = (float)y;
			if (bBuildPath) {
				_path.AddRect ((float)x, (float)y, (float)(x + width), (float)(y + height), Path.Direction.Ccw);
			} else {
				_canvas.DrawRect ((float)x, (float)y, (float)(x + width), (float)(y + height), _paint);
			}
		}

		public void DrawRoundRect (double x, double y, double width, double height, double radius, bool bBuildPath = false)
		{
			_rcF.SetEmpty ();
			if (bBuildPath) {
				_rcF.Set ((float)x, (float)y, (float)(x + width), (float)(y + height));
				_path.AddRoundRect (_rcF, (float)radius, (float)radius, Path.Direction.Ccw);
			} else {
				_rcF.Set ((float)x, (float)y, (float)(x + width), (float)(y + height));
				_canvas.DrawRoundRect (_rcF, (float)radius, (float)radius, _paint);
			}
		}

		public void DrawCircle (double x, double y, double radius, bool bBuildPath = false)
		{
			if (bBuildPath) {
				_path.AddCircle ((float)x, (float)y, (float)radius, Path.Direction.Ccw);
			} else {
				_canvas.DrawCircle ((float)x, (float)y, (float)radius, _paint);
			}
		}

		/// <summary>
		/// Arcs the specified x, y, radius, startAngle, endAngle and clockWise.
		/// </summary>
		public void AddArc (double x, double y, double radius, double startAngle, double endAngle, bool clockWise)
		{
			// A clockwise arc is drawn counter-clockwise from the end angle instead, with a sweep
			// of a full turn minus the span; for start 0 and end π/2 this gives a start of π/2 and
			// a sweep of 3π/2. Both are run through GeometryTools.toDegree because Path.AddArc
			// takes degrees.
			float startAngleDeg = (float)GeometryTools.toDegree(clockWise? endAngle : startAngle);
			double angleSwept;
			if (clockWise) {
				angleSwept = (2 * Math.PI) - (endAngle - startAngle);
			} else {
				angleSwept = endAngle - startAngle;
			}
			// Brings the sweep back within one turn; a clockwise arc from π/2 to 0 first gives
			// 5π/2, which becomes π/2 here.
			if (angleSwept > 2*Math.PI) {
				angleSwept -= 2* Math.PI;
			} else if (angleSwept < -2*Math.PI) {
				angleSwept += 2* Math.PI;
			}
			float sweepAngle = (float)GeometryTools.toDegree(angleSwept);

			_rcF.Set((float)(x - radius), (float)(y - radius), (float)(x + radius), (float)(y + radius));
			_path.AddArc(_rcF, startAngleDeg, sweepAngle);
		}

		public void FillPath (FillMode mode)
		{
			// This overrides the style that UpdatePaint set; the next call to BeginFill, EndFill
			// or LineStyle computes the style again.
			switch (mode) {
			case FillMode.Fill:
				_paint.SetStyle(Paint.Style.Fill);
				break;
			case FillMode.FillStroke:
				_paint.SetStyle(Paint.Style.FillAndStroke);
				break;
			default:
				_paint.SetStyle (Paint.Style.Stroke);
				break;
			}
			_canvas.DrawPath (_path, _paint);
			_paintFill = false;
			// Resetting the path makes the next shape built with bBuildPath start a new path.
			_path.Reset ();
		}

		public void FillGradientPath (uint colorFrom, uint colorTo)
		{
		}

		public void FillRadialGradientPath (uint colorFrom, float alphaFrom, uint colorTo, float alphaTo, Geometry.Core.Model.Point startCenter, float startRadius, Geometry.Core.Model.Point endCenter, float endRadius)
		{
		}

		public void FillImagePath (INativeImage image)
		{
			NativeImage natImage = image as NativeImage;

			if (natImage.Drawable != null) {
				Android.Graphics.Drawables.Drawable drw = natImage.Drawable;
				// The image is placed at the origin of the last DrawRect at its own width and
				// height, not at the size of the path's bounds.
				_rc.Set ((int)_rectX, (int)_rectY, (int)(_rectX + natImage.Width), (int)(_rectY + natImage.Height));
				drw.Bounds = _rc;
				drw.Draw (_canvas);
				_paintFill = false;
				_path.Reset ();
			}
		}

		public void DrawText (double x, double y, ITextLabel label)
		{
			if (UseFastRendering)
				return;
			
			if (label.Text.Length == 0)
				return;

			NativeTextLabel nativeLbl = label as NativeTextLabel;
			// Canvas.DrawText puts the text baseline at y, so the measured height is added to make
			// y the top of the label.
			_canvas.DrawText (nativeLbl.FormattedText, (float)x, (float)(y + label.MeasuredSize.Height), BuildTextPaint(label.Style));
		}

		public void DrawTextColumn (double x, double y, double adWidth, double adHeight, ITextLabel label)
		{
			if (adWidth <= 0)
				return;
			
			NativeTextLabel nativeLbl = label as NativeTextLabel;
			// StaticLayout wraps the text to the column width, and the canvas is translated so the
			// layout, which draws at the origin, ends up at (x, y); Save and Restore undo that
			// translation.
			StaticLayout layout = new StaticLayout (nativeLbl.FormattedText, new TextPaint (BuildTextPaint (label.Style)), (int)adWidth, Layout.Alignment.AlignNormal, 1.0f, 0, false);
			_canvas.Save ();
			_canvas.Translate ((float)x, (float)y);
			layout.Draw(_canvas);
			_canvas.Restore ();
		}

		private Paint BuildTextPaint (TextLabelStyle label)
		{
			_textPaint.Reset ();
			Paint paint = _textPaint;
			paint.Color = GetColor (label.Color);
			paint.Flags = PaintFlags.AntiAlias;
			TypefaceStyle tfs = TypefaceStyle.Normal;
			if (label.FontWeight == FontWeight.Bold && label.FontStyle == Common.Core.UI.FontStyle.Italic) {
				tfs = TypefaceStyle.BoldItalic;
			} else if (label.FontWeight == FontWeight.Bold) {
				tfs = TypefaceStyle.Bold;
			} else if (label.FontStyle == Common.Core.UI.FontStyle.Italic) {
				tfs = TypefaceStyle.Italic;
			}
			Typeface typeface = Typeface.Create ((string)null, tfs);
			paint.SetTypeface (typeface);
			// The density-scaled base is rounded to whole pixels before the factor is applied; for
			// example Density 1.5 gives (int)21.5 = 21, and SizeFactor 1.2 then gives 25.2.
			paint.TextSize = (float)label.SizeFactor  * (int)((DefaultTextSize * Density) + 0.5f);
			paint.SetStyle (Paint.Style.Fill);
			return paint;
		}

		public Size MeasureText (ITextLabel label)
		{
			Paint paint = BuildTextPaint (label.Style);
			_rc.SetEmpty ();
			NativeTextLabel nativeLbl = label as NativeTextLabel;
			// The size comes from the tight pixel bounds of the formatted text as drawn by the
			// paint that DrawText would use.
			paint.GetTextBounds (nativeLbl.FormattedText, 0, nativeLbl.FormattedText.Length, _rc);
			_textSize.Width = _rc.Width ();
			_textSize.Height = _rc.Height ();
			return _textSize;
		}

		//Additional properties...
		public int VerticalDirection {
			get { return -1; }
		}

		public bool DoesRenderText {
			get { return true; }
		}

		public bool IsPrintingMode {
			get { return false; }
		}

		public bool UseFastRendering { get; set; }

		#endregion
	}
}
