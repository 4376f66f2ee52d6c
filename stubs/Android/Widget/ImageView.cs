// Stand-in for Android.Widget.ImageView and ImageButton of Mono.Android: draw their picture
// (an ImageButton on a plain box).
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Host;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public class ImageView : View
	{
		public enum ScaleType { Matrix, FitXy, FitStart, FitCenter, FitEnd, Center, CenterCrop, CenterInside }

		Drawable _drawable;
		ScaleType _scaleType = ScaleType.FitCenter;
		Matrix _matrix = new Matrix();
		ColorFilter _filter;
		int _alpha = 255;

		public ImageView(Context context) : base(context) { }
		public ImageView(Context context, IAttributeSet attrs) : this(context) { }
		public ImageView(Context context, IAttributeSet attrs, int defStyle) : this(context) { }

		public Drawable Drawable { get { return _drawable; } }
		public Matrix ImageMatrix { get { return _matrix; } set { _matrix = value ?? new Matrix(); Invalidate(); } }

		public void SetScaleType(ScaleType scaleType) { _scaleType = scaleType; Invalidate(); }
		public void SetImageDrawable(Drawable drawable) { _drawable = drawable; RequestLayout(); Invalidate(); }
		public void SetImageBitmap(Bitmap bitmap) { SetImageDrawable(bitmap == null ? null : new BitmapDrawable(bitmap)); }
		public void SetImageResource(int resId) { SetImageDrawable(resId == 0 ? null : Resources.GetDrawable(resId)); }
		public void SetColorFilter(Color color) { SetColorFilter(color, PorterDuff.Mode.SrcAtop); }
		public void SetColorFilter(Color color, PorterDuff.Mode mode) { SetColorFilter(new PorterDuffColorFilter(color, mode)); }
		public void SetColorFilter(ColorFilter filter) { if (_filter == filter) return; _filter = filter; Invalidate(); }
		public void ClearColorFilter() { SetColorFilter((ColorFilter)null); }
		public void SetAlpha(int alpha) { _alpha = alpha; Invalidate(); }

		internal override void ApplyAttributes(AttributeSet a)
		{
			base.ApplyAttributes(a);
			if (a.Has("src")) SetImageResource(a.ResourceId("src"));
			switch (a.GetAttributeValue("scaleType"))
			{
				case "center": _scaleType = ScaleType.Center; break;
				case "centerCrop": _scaleType = ScaleType.CenterCrop; break;
				case "centerInside": _scaleType = ScaleType.CenterInside; break;
				case "fitXY": _scaleType = ScaleType.FitXy; break;
				case "matrix": _scaleType = ScaleType.Matrix; break;
			}
		}

		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			int w = _drawable != null ? Math.Max(0, _drawable.IntrinsicWidth) : 0;
			int h = _drawable != null ? Math.Max(0, _drawable.IntrinsicHeight) : 0;
			SetContentSize(w, h, widthMeasureSpec, heightMeasureSpec);
		}

		protected override void OnDraw(Canvas canvas)
		{
			if (_drawable == null) return;
			var bitmap = _drawable is BitmapDrawable ? ((BitmapDrawable)_drawable).Bitmap : null;
			var paint = new Paint { AntiAlias = true, Alpha = _alpha };
			if (_filter != null) paint.SetColorFilter(_filter);
			// Only a bitmap is drawn through the image matrix; any other drawable under
			// ScaleType.Matrix is fitted as the default case below, whereas Android applies the
			// matrix to every drawable.
			if (bitmap != null && _scaleType == ScaleType.Matrix)
			{
				canvas.DrawBitmap(bitmap, _matrix, paint);
				return;
			}
			float bw = Math.Max(1, _drawable.IntrinsicWidth), bh = Math.Max(1, _drawable.IntrinsicHeight);
			float aw = Width - PaddingLeft - PaddingRight, ah = Height - PaddingTop - PaddingBottom;
			float sx = aw / bw, sy = ah / bh;
			switch (_scaleType)
			{
				case ScaleType.FitXy: break;
				case ScaleType.Center: sx = sy = 1; break;
				case ScaleType.CenterCrop: sx = sy = Math.Max(sx, sy); break;
				case ScaleType.CenterInside: sx = sy = Math.Min(1, Math.Min(sx, sy)); break;
				// FitStart and FitEnd fall here and are centred like FitCenter, whereas Android
				// aligns them to the start or end edge.
				default: sx = sy = Math.Min(sx, sy); break;
			}
			float w = bw * sx, h = bh * sy, x = PaddingLeft + (aw - w) / 2, y = PaddingTop + (ah - h) / 2;
			if (bitmap != null)
				canvas.DrawBitmap(bitmap, null, new RectF(x, y, x + w, y + h), paint);
			else
			{
				_drawable.SetBounds((int)x, (int)y, (int)(x + w), (int)(y + h));
				_drawable.Draw(canvas);
			}
		}
	}

	public class ImageButton : ImageView
	{
		public ImageButton(Context context) : base(context)
		{
			int pad = (int)(6 * context.Resources.DisplayMetrics.Density);
			SetPadding(pad, pad, pad, pad);
			Background = new FrameDrawable(Theme.Button, Theme.Border);
			Clickable = true;
			Focusable = true;
			SetMinimumWidth((int)(40 * context.Resources.DisplayMetrics.Density));
			SetMinimumHeight((int)(40 * context.Resources.DisplayMetrics.Density));
		}

		public ImageButton(Context context, IAttributeSet attrs) : this(context) { }
		public ImageButton(Context context, IAttributeSet attrs, int defStyle) : this(context) { }

		protected override void OnDraw(Canvas canvas)
		{
			base.OnDraw(canvas);
			Theme.DrawFrame(canvas, this);
		}
	}
}
