// Stand-in for Android.Graphics.Paint of Mono.Android: kept as Android state, handed to Skia as an SKPaint and SKFont.
using System;
using SkiaSharp;

namespace Android.Graphics
{
	[Flags]
	public enum PaintFlags
	{
		AntiAlias = 1,
		FilterBitmap = 2,
		Dither = 4,
		UnderlineText = 8,
		StrikeThruText = 16,
		FakeBoldText = 32,
		LinearText = 64,
		SubpixelText = 128,
		EmbeddedBitmapText = 1024,
	}

	public class Paint : Java.Lang.Object
	{
		public enum Align { Left, Center, Right }
		public enum Cap { Butt, Round, Square }
		public enum Join { Miter, Round, Bevel }
		public enum Style { Fill, Stroke, FillAndStroke }

		const PaintFlags DefaultFlags = PaintFlags.FilterBitmap;

		Color _color;
		Style _style;
		Cap _cap;
		Join _join;
		float _strokeWidth;
		float _textSize;
		Align _align;
		PaintFlags _flags;
		Typeface _typeface;
		PathEffect _pathEffect;
		Shader _shader;
		ColorFilter _colorFilter;

		SKPaint _sk;
		SKShader _skShader;
		SKFont _font;

		public Paint() { Reset(); }
		public Paint(PaintFlags flags) : this() { _flags = flags | DefaultFlags; }
		public Paint(Paint paint)
		{
			_color = paint._color;
			_style = paint._style;
			_cap = paint._cap;
			_join = paint._join;
			_strokeWidth = paint._strokeWidth;
			_textSize = paint._textSize;
			_align = paint._align;
			_flags = paint._flags;
			_typeface = paint._typeface;
			_pathEffect = paint._pathEffect;
			_shader = paint._shader;
			_colorFilter = paint._colorFilter;
		}

		public void Reset()
		{
			_color = Color.Black;
			_style = Style.Fill;
			_cap = Cap.Butt;
			_join = Join.Miter;
			_strokeWidth = 0;
			_textSize = 12;
			_align = Align.Left;
			_flags = DefaultFlags;
			_typeface = null;
			_pathEffect = null;
			_shader = null;
			_colorFilter = null;
		}

		public Color Color { get { return _color; } set { _color = value; } }
		public int Alpha { get { return _color.A; } set { _color.A = (byte)Math.Max(0, Math.Min(255, value)); } }
		public PaintFlags Flags { get { return _flags; } set { _flags = value; } }
		public bool AntiAlias
		{
			get { return (_flags & PaintFlags.AntiAlias) != 0; }
			set { _flags = value ? _flags | PaintFlags.AntiAlias : _flags & ~PaintFlags.AntiAlias; }
		}
		public Cap StrokeCap { get { return _cap; } set { _cap = value; } }
		public Join StrokeJoin { get { return _join; } set { _join = value; } }
		// 0 is a hairline, one pixel wide whatever the scale.
		public float StrokeWidth { get { return _strokeWidth; } set { _strokeWidth = value; } }
		public float TextSize { get { return _textSize; } set { _textSize = value; } }
		public Align TextAlign { get { return _align; } set { _align = value; } }

		public void SetStyle(Style style) { _style = style; }
		public PathEffect SetPathEffect(PathEffect effect) { _pathEffect = effect; return effect; }
		public Shader SetShader(Shader shader) { _shader = shader; return shader; }
		public Typeface SetTypeface(Typeface typeface) { _typeface = typeface; return typeface; }
		public ColorFilter SetColorFilter(ColorFilter filter) { _colorFilter = filter; return filter; }

		/// <summary>
		/// A null text measures as 0 here. Android's measureText throws IllegalArgumentException
		/// for null.
		/// </summary>
		public float MeasureText(string text) { return string.IsNullOrEmpty(text) ? 0 : Font.MeasureText(text); }
		public float Ascent() { return Font.Metrics.Ascent; }
		public float Descent() { return Font.Metrics.Descent; }

		/// <summary>The ink bounds of text[start..end) drawn at 0,0 (y is the baseline), rounded out.</summary>
		public void GetTextBounds(string text, int start, int end, Rect bounds)
		{
			// An end before start gives an empty rectangle here. Android's getTextBounds throws
			// IndexOutOfBoundsException for it, and also for an end past the text's length.
			if (end <= start)
			{
				bounds.SetEmpty();
				return;
			}
			SKRect ink;
			Font.MeasureText(text.Substring(start, end - start), out ink);
			if (ink.IsEmpty)
			{
				bounds.SetEmpty();
				return;
			}
			bounds.Set((int)Math.Floor(ink.Left), (int)Math.Floor(ink.Top), (int)Math.Ceiling(ink.Right), (int)Math.Ceiling(ink.Bottom));
		}

		internal SKSamplingOptions Sampling { get { return SamplingFor(this); } }

		internal static SKSamplingOptions SamplingFor(Paint paint)
		{
			bool filter = paint == null || (paint._flags & PaintFlags.FilterBitmap) != 0;
			return new SKSamplingOptions(filter ? SKFilterMode.Linear : SKFilterMode.Nearest);
		}

		internal SKTextAlign SkAlign
		{
			get { return _align == Align.Center ? SKTextAlign.Center : _align == Align.Right ? SKTextAlign.Right : SKTextAlign.Left; }
		}

		internal SKPaint Native { get { return ToSK(false); } }

		/// <summary>The Skia paint with this paint's current state; reused, so valid until the next call.
		/// copy: a bitmap shader takes a snapshot of the pixels (for recordings).</summary>
		internal SKPaint ToSK(bool copy)
		{
			if (_sk == null)
				_sk = new SKPaint();
			_sk.Color = _color.ToSK();
			_sk.IsAntialias = AntiAlias;
			// UnderlineText, StrikeThruText, LinearText and EmbeddedBitmapText stay in the flags
			// but never reach the SKPaint or SKFont. Text therefore draws without the underline or
			// strike-through that Android adds for those flags.
			_sk.IsDither = (_flags & PaintFlags.Dither) != 0;
			_sk.Style = _style == Style.Stroke ? SKPaintStyle.Stroke : _style == Style.FillAndStroke ? SKPaintStyle.StrokeAndFill : SKPaintStyle.Fill;
			_sk.StrokeWidth = _strokeWidth;
			_sk.StrokeCap = _cap == Cap.Round ? SKStrokeCap.Round : _cap == Cap.Square ? SKStrokeCap.Square : SKStrokeCap.Butt;
			_sk.StrokeJoin = _join == Join.Round ? SKStrokeJoin.Round : _join == Join.Bevel ? SKStrokeJoin.Bevel : SKStrokeJoin.Miter;
			_sk.PathEffect = _pathEffect == null ? null : _pathEffect.Native;
			_sk.ColorFilter = _colorFilter == null ? null : _colorFilter.Native;
			SKShader previous = _skShader;
			_skShader = _shader == null ? null : _shader.CreateNative(Sampling, copy);
			_sk.Shader = _skShader;
			if (previous != null)
				previous.Dispose();
			return _sk;
		}

		internal SKFont Font
		{
			get
			{
				Typeface typeface = _typeface ?? Typeface.Default;
				if (_font == null)
					_font = new SKFont();
				_font.Typeface = typeface.Native;
				_font.Size = _textSize;
				_font.Edging = AntiAlias ? SKFontEdging.Antialias : SKFontEdging.Alias;
				_font.Subpixel = (_flags & PaintFlags.SubpixelText) != 0;
				_font.Embolden = typeface.FakeBold || (_flags & PaintFlags.FakeBoldText) != 0;
				_font.SkewX = typeface.FakeItalic ? -0.25f : 0;
				return _font;
			}
		}
	}
}
