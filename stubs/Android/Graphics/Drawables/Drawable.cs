// Stand-in for Android.Graphics.Drawables (Drawable, BitmapDrawable, ColorDrawable, InsetDrawable) of Mono.Android.
using System;

namespace Android.Graphics.Drawables
{
	public abstract class Drawable : Java.Lang.Object
	{
		readonly Rect _bounds = new Rect();
		int _alpha = 255;

		internal ColorFilter Filter { get; private set; }

		/// <summary>The get returns the live rectangle; the set copies the values.</summary>
		public Rect Bounds
		{
			get { return _bounds; }
			set { SetBounds(value.Left, value.Top, value.Right, value.Bottom); }
		}

		public void SetBounds(int left, int top, int right, int bottom)
		{
			_bounds.Set(left, top, right, bottom);
			// BoundsChanged runs on every call, even when the bounds stay the same. Android calls
			// onBoundsChange only when at least one edge differs.
			BoundsChanged();
		}

		internal virtual void BoundsChanged() { }

		// -1: no size of its own.
		public virtual int IntrinsicWidth { get { return -1; } }
		public virtual int IntrinsicHeight { get { return -1; } }

		public abstract void Draw(Canvas canvas);

		public virtual void SetColorFilter(ColorFilter colorFilter) { Filter = colorFilter; }
		public void SetColorFilter(Color color, PorterDuff.Mode mode) { SetColorFilter(new PorterDuffColorFilter(color, mode)); }
		public void ClearColorFilter() { SetColorFilter((ColorFilter)null); }

		public virtual int Alpha { get { return _alpha; } set { SetAlpha(value); } }
		public virtual void SetAlpha(int alpha) { _alpha = Math.Max(0, Math.Min(255, alpha)); }

		/// <summary>A paint that carries this drawable's alpha and colour filter.</summary>
		internal Paint MakePaint()
		{
			Paint paint = new Paint(PaintFlags.AntiAlias);
			paint.Alpha = _alpha;
			paint.SetColorFilter(Filter);
			return paint;
		}
	}

	public class BitmapDrawable : Drawable
	{
		public BitmapDrawable(Bitmap bitmap) { Bitmap = bitmap; }

		public Bitmap Bitmap { get; private set; }

		public override int IntrinsicWidth { get { return Bitmap == null ? -1 : Bitmap.Width; } }
		public override int IntrinsicHeight { get { return Bitmap == null ? -1 : Bitmap.Height; } }

		// Stretched to fill the bounds.
		public override void Draw(Canvas canvas)
		{
			if (Bitmap == null)
				return;
			Rect b = Bounds;
			canvas.DrawBitmap(Bitmap, null, new RectF(b.Left, b.Top, b.Right, b.Bottom), MakePaint());
		}
	}

	public class ColorDrawable : Drawable
	{
		public ColorDrawable(Color color) { Color = color; }

		public Color Color { get; set; }

		public override void Draw(Canvas canvas)
		{
			Paint paint = MakePaint();
			Color color = Color;
			color.A = (byte)(color.A * Alpha / 255);
			paint.Color = color;
			if (color.A != 0 || Filter != null)
				canvas.DrawRect(Bounds, paint);
		}
	}

	/// <summary>Draws another drawable inside its bounds, shrunk by the inset; alpha and filter pass to it.</summary>
	public class InsetDrawable : Drawable
	{
		readonly Drawable _drawable;
		readonly int _inset;

		public InsetDrawable(Drawable drawable, int inset)
		{
			_drawable = drawable;
			_inset = inset;
		}

		public override int IntrinsicWidth { get { return Inner(_drawable == null ? -1 : _drawable.IntrinsicWidth); } }
		public override int IntrinsicHeight { get { return Inner(_drawable == null ? -1 : _drawable.IntrinsicHeight); } }

		int Inner(int size) { return size < 0 ? -1 : size + 2 * _inset; }

		internal override void BoundsChanged()
		{
			if (_drawable != null)
			{
				Rect b = Bounds;
				_drawable.SetBounds(b.Left + _inset, b.Top + _inset, b.Right - _inset, b.Bottom - _inset);
			}
		}

		public override void Draw(Canvas canvas)
		{
			if (_drawable != null)
				_drawable.Draw(canvas);
		}

		public override void SetColorFilter(ColorFilter colorFilter)
		{
			base.SetColorFilter(colorFilter);
			if (_drawable != null)
				_drawable.SetColorFilter(colorFilter);
		}

		public override void SetAlpha(int alpha)
		{
			base.SetAlpha(alpha);
			if (_drawable != null)
				_drawable.SetAlpha(alpha);
		}
	}
}
