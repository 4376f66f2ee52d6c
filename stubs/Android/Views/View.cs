// Stand-in for Android.Views.View of Mono.Android: a node of the view tree that the host measures,
// lays out, draws through Canvas and hands touches to.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Host;
using Android.Util;

namespace Android.Views
{
	public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

	public enum MeasureSpecMode { Unspecified = 0, AtMost = int.MinValue, Exactly = 0x40000000 }

	public interface IViewParent
	{
		void RequestLayout();
		IViewParent Parent { get; }
	}

	public class View : Java.Lang.Object
	{
		public static class MeasureSpec
		{
			const int ModeMask = 3 << 30;
			public static int MakeMeasureSpec(int size, MeasureSpecMode mode) { return (size & ~ModeMask) | ((int)mode & ModeMask); }
			public static MeasureSpecMode GetMode(int spec) { return (MeasureSpecMode)(spec & ModeMask); }
			public static int GetSize(int spec) { return spec & ~ModeMask; }
		}

		public class ClickEventArgs : EventArgs { }

		ViewStates _visibility = ViewStates.Visible;
		ViewGroup.LayoutParams _layoutParams;
		Drawable _background;
		Bitmap _drawingCache;
		bool _drawingCacheEnabled;
		float _alpha = 1f;
		EventHandler _click;

		public View(Context context)
		{
			Context = context;
			Enabled = true;
		}

		public View(Context context, IAttributeSet attrs) : this(context) { }
		public View(Context context, IAttributeSet attrs, int defStyle) : this(context) { }

		public Context Context { get; private set; }
		public Resources Resources { get { return Context.Resources; } }

		public int Id { get; set; }
		/// <summary>The adapter's view type of a row, kept by the list that made it.</summary>
		internal int ViewType { get; set; }
		public Java.Lang.Object Tag { get; set; }
		public IViewParent Parent { get; internal set; }

		public bool Enabled { get; set; }
		public bool Clickable { get; set; }
		public bool Focusable { get; set; }
		public bool FocusableInTouchMode { get; set; }
		public bool Pressed { get; set; }

		public ViewStates Visibility
		{
			get { return _visibility; }
			set
			{
				if (_visibility == value) return;
				bool layout = _visibility == ViewStates.Gone || value == ViewStates.Gone;
				_visibility = value;
				if (layout) RequestLayout();
				Invalidate();
			}
		}

		public float Alpha { get { return _alpha; } set { _alpha = value; Invalidate(); } }
		public float PivotX { get; set; }
		public float PivotY { get; set; }
		public float TranslationX { get; set; }
		public float TranslationY { get; set; }

		public ViewGroup.LayoutParams LayoutParameters
		{
			get { return _layoutParams; }
			set { _layoutParams = value; RequestLayout(); }
		}

		// --- click ---

		public event EventHandler Click
		{
			add { _click += value; Clickable = true; }
			remove { _click -= value; }
		}

		/// <summary>
		/// No click sound or accessibility event goes out here, unlike Android; the result is still
		/// whether a Click handler ran.
		/// </summary>
		public virtual bool PerformClick()
		{
			if (_click == null) return false;
			_click(this, EventArgs.Empty);
			return true;
		}

		// --- geometry ---

		public int Left { get; private set; }
		public int Top { get; private set; }
		public int Right { get; private set; }
		public int Bottom { get; private set; }
		public int Width { get { return Right - Left; } }
		public int Height { get { return Bottom - Top; } }
		public float GetX() { return Left + TranslationX; }
		public float GetY() { return Top + TranslationY; }

		public int MeasuredWidth { get; private set; }
		public int MeasuredHeight { get; private set; }
		public int MinimumWidth { get; private set; }
		public int MinimumHeight { get; private set; }
		public void SetMinimumWidth(int width) { MinimumWidth = width; RequestLayout(); }
		public void SetMinimumHeight(int height) { MinimumHeight = height; RequestLayout(); }

		public int PaddingLeft { get; private set; }
		public int PaddingTop { get; private set; }
		public int PaddingRight { get; private set; }
		public int PaddingBottom { get; private set; }

		public virtual void SetPadding(int left, int top, int right, int bottom)
		{
			PaddingLeft = left; PaddingTop = top; PaddingRight = right; PaddingBottom = bottom;
			RequestLayout();
		}

		protected int SuggestedMinimumWidth
		{
			get { return Math.Max(MinimumWidth, _background != null ? Math.Max(0, _background.IntrinsicWidth) : 0); }
		}

		protected int SuggestedMinimumHeight
		{
			get { return Math.Max(MinimumHeight, _background != null ? Math.Max(0, _background.IntrinsicHeight) : 0); }
		}

		/// <summary>
		/// OnMeasure runs on every call here, and a subclass that never calls SetMeasuredDimension
		/// keeps its old sizes; Android instead throws an IllegalStateException in that case.
		/// </summary>
		public void Measure(int widthMeasureSpec, int heightMeasureSpec)
		{
			OnMeasure(widthMeasureSpec, heightMeasureSpec);
		}

		protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			SetMeasuredDimension(GetDefaultSize(SuggestedMinimumWidth, widthMeasureSpec), GetDefaultSize(SuggestedMinimumHeight, heightMeasureSpec));
		}

		protected void SetMeasuredDimension(int measuredWidth, int measuredHeight)
		{
			MeasuredWidth = measuredWidth;
			MeasuredHeight = measuredHeight;
		}

		public static int GetDefaultSize(int size, int measureSpec)
		{
			return MeasureSpec.GetMode(measureSpec) == MeasureSpecMode.Unspecified ? size : MeasureSpec.GetSize(measureSpec);
		}

		public static int ResolveSize(int size, int measureSpec)
		{
			var specSize = MeasureSpec.GetSize(measureSpec);
			switch (MeasureSpec.GetMode(measureSpec))
			{
				case MeasureSpecMode.AtMost: return Math.Min(size, specSize);
				case MeasureSpecMode.Exactly: return specSize;
				default: return size;
			}
		}

		/// <summary>The size of a plain content box plus padding, resolved against the specs.</summary>
		protected void SetContentSize(int contentWidth, int contentHeight, int widthMeasureSpec, int heightMeasureSpec)
		{
			SetMeasuredDimension(
				ResolveSize(Math.Max(contentWidth + PaddingLeft + PaddingRight, SuggestedMinimumWidth), widthMeasureSpec),
				ResolveSize(Math.Max(contentHeight + PaddingTop + PaddingBottom, SuggestedMinimumHeight), heightMeasureSpec));
		}

		/// <summary>
		/// Every call runs OnLayout here, whether or not anything changed; Android calls OnLayout
		/// only when the bounds changed or a layout was requested.
		/// </summary>
		public void Layout(int l, int t, int r, int b)
		{
			bool changed = l != Left || t != Top || r != Right || b != Bottom;
			Left = l; Top = t; Right = r; Bottom = b;
			OnLayout(changed, l, t, r, b);
		}

		protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom) { }

		/// <summary>
		/// Android also marks the view itself as needing layout; this stub keeps no such flag and
		/// only passes the request up the parents.
		/// </summary>
		public virtual void RequestLayout()
		{
			if (Parent != null) Parent.RequestLayout();
		}

		public virtual void Invalidate()
		{
			Device.Invalidate();
		}


		// --- window ---

		internal bool IsAttachedToWindow { get; private set; }

		internal virtual void DispatchAttached(bool attached)
		{
			if (IsAttachedToWindow == attached) return;
			IsAttachedToWindow = attached;
			// Only detaching calls a hook here; this stub has no OnAttachedToWindow, which Android
			// calls when the view joins a window.
			if (!attached) OnDetachedFromWindow();
		}

		protected virtual void OnDetachedFromWindow() { }

		// --- drawing ---

		public Drawable Background
		{
			get { return _background; }
			set { _background = value; Invalidate(); }
		}

		public void SetBackgroundColor(Color color) { Background = new ColorDrawable(color); }
		public void SetBackgroundResource(int resId) { Background = resId == 0 ? null : Resources.GetDrawable(resId); }
		public void SetBackgroundDrawable(Drawable drawable) { Background = drawable; }

		public virtual void Draw(Canvas canvas)
		{
			var native = canvas.Native;
			int saved = native.Save();
			if (_alpha < 1f)
				native.SaveLayer(new SkiaSharp.SKPaint { Color = new SkiaSharp.SKColor(0, 0, 0, (byte)Math.Round(Math.Max(0, _alpha) * 255)) });
			if (_background != null)
			{
				_background.SetBounds(0, 0, Width, Height);
				_background.Draw(canvas);
			}
			OnDraw(canvas);
			DispatchDraw(canvas);
			native.RestoreToCount(saved);
		}

		protected virtual void OnDraw(Canvas canvas) { }
		protected virtual void DispatchDraw(Canvas canvas) { }

		public bool DrawingCacheEnabled
		{
			get { return _drawingCacheEnabled; }
			set { _drawingCacheEnabled = value; if (!value) _drawingCache = null; }
		}

		public void BuildDrawingCache()
		{
			if (Width <= 0 || Height <= 0) { _drawingCache = null; return; }
			var bitmap = Bitmap.CreateBitmap(Width, Height, Bitmap.Config.Argb8888);
			Draw(new Canvas(bitmap));
			_drawingCache = bitmap;
		}

		public Bitmap DrawingCache
		{
			get
			{
				// A missing bitmap is built whether or not DrawingCacheEnabled is set, and it is
				// kept until it is destroyed or caching is turned off. Android builds only when
				// caching is enabled and redraws a cache that has been invalidated.
				if (_drawingCache == null) BuildDrawingCache();
				return _drawingCache;
			}
		}

		public void DestroyDrawingCache() { _drawingCache = null; }

		public void StartAnimation(Android.Views.Animations.Animation animation)
		{
			// No frames are shown: the view stands where the animation ends.
			if (animation != null) animation.Started(this);
		}

		// --- touch ---

		public virtual bool DispatchTouchEvent(MotionEvent e) { return OnTouchEvent(e); }

		public virtual bool OnTouchEvent(MotionEvent e)
		{
			if (!Clickable) return false;
			if (!Enabled) return true;
			switch (e.ActionMasked)
			{
				case MotionEventActions.Down:
					Pressed = true;
					break;
				case MotionEventActions.Up:
					if (Pressed && e.GetX() >= 0 && e.GetY() >= 0 && e.GetX() < Width && e.GetY() < Height)
					{
						Pressed = false;
						OnClicked();
					}
					Pressed = false;
					break;
				case MotionEventActions.Cancel:
					Pressed = false;
					break;
			}
			return true;
		}

		/// <summary>What a finished tap does: raises Click (compound buttons toggle first).</summary>
		internal virtual void OnClicked() { PerformClick(); }

		// --- lookup ---

		public View FindViewById(int id) { return FindViewTraversal(id); }

		public T FindViewById<T>(int id) where T : View { return FindViewTraversal(id) as T; }

		/// <summary>
		/// An id of 0 never matches here, and a new view's Id starts at 0; Android's default id is
		/// View.NO_ID (-1), and that is the value it refuses to match.
		/// </summary>
		internal virtual View FindViewTraversal(int id) { return id == Id && id != 0 ? this : null; }

		/// <summary>Applies the attributes of the view's tag in a layout file.</summary>
		internal virtual void ApplyAttributes(AttributeSet a)
		{
			if (a.Has("id")) Id = a.ResourceId("id");
			var pad = a.Dimension("padding");
			if (pad != null || a.Has("paddingLeft") || a.Has("paddingTop") || a.Has("paddingRight") || a.Has("paddingBottom"))
			{
				int all = (int)Math.Round(pad ?? 0);
				SetPadding((int)Math.Round(a.Dimension("paddingLeft") ?? a.Dimension("paddingStart") ?? all), (int)Math.Round(a.Dimension("paddingTop") ?? all),
					(int)Math.Round(a.Dimension("paddingRight") ?? a.Dimension("paddingEnd") ?? all), (int)Math.Round(a.Dimension("paddingBottom") ?? all));
			}
			var background = a.GetAttributeValue("background");
			if (background != null)
			{
				var color = a.Color("background");
				if (color != null) SetBackgroundColor(color.Value);
				else SetBackgroundResource(a.ResourceId("background"));
			}
			switch (a.GetAttributeValue("visibility"))
			{
				case "invisible": Visibility = ViewStates.Invisible; break;
				case "gone": Visibility = ViewStates.Gone; break;
			}
			if (a.Has("minWidth")) MinimumWidth = (int)Math.Round(a.Dimension("minWidth").Value);
			if (a.Has("minHeight")) MinimumHeight = (int)Math.Round(a.Dimension("minHeight").Value);
			if (a.Bool("enabled") == false) Enabled = false;
			if (a.Bool("clickable") != null) Clickable = a.Bool("clickable").Value;
			if (a.Float("alpha") != null) Alpha = a.Float("alpha").Value;
		}

		/// <summary>The text a person sees on the view, for the host's click and dump.</summary>
		internal virtual string VisibleText { get { return null; } }

		public void GetLocationOnScreen(int[] location)
		{
			var p = Device.LocationOnScreen(this);
			location[0] = p.X;
			location[1] = p.Y;
		}
	}
}
