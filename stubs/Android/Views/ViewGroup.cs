// Stand-in for Android.Views.ViewGroup of Mono.Android: holds children, draws them in order and
// hands each touch gesture to the topmost child under it that takes it.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Util;

namespace Android.Views
{
	[Flags]
	public enum GravityFlags
	{
		NoGravity = 0,
		Left = 3, Right = 5, Top = 48, Bottom = 80,
		CenterHorizontal = 1, CenterVertical = 16, Center = 17,
		FillHorizontal = 7, FillVertical = 112, Fill = 119,
		Start = 8388611, End = 8388613,
	}

	public abstract class ViewGroup : View, IViewParent
	{
		public class LayoutParams : Java.Lang.Object
		{
			public const int MatchParent = -1;
			public const int WrapContent = -2;

			public LayoutParams(int width, int height) { Width = width; Height = height; }
			public LayoutParams(LayoutParams source) : this(source.Width, source.Height) { }

			public int Width { get; set; }
			public int Height { get; set; }
		}

		public class MarginLayoutParams : LayoutParams
		{
			public MarginLayoutParams(int width, int height) : base(width, height) { }
			public MarginLayoutParams(LayoutParams source) : base(source)
			{
				var m = source as MarginLayoutParams;
				if (m != null) SetMargins(m.LeftMargin, m.TopMargin, m.RightMargin, m.BottomMargin);
			}

			public int LeftMargin { get; set; }
			public int TopMargin { get; set; }
			public int RightMargin { get; set; }
			public int BottomMargin { get; set; }

			public void SetMargins(int left, int top, int right, int bottom)
			{
				LeftMargin = left; TopMargin = top; RightMargin = right; BottomMargin = bottom;
			}
		}

		readonly List<View> _children = new List<View>();
		View _touchTarget;

		protected ViewGroup(Context context) : base(context) { }
		protected ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
		protected ViewGroup(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }

		IViewParent IViewParent.Parent { get { return Parent; } }

		public int ChildCount { get { return _children.Count; } }
		public View GetChildAt(int index) { return index >= 0 && index < _children.Count ? _children[index] : null; }
		public int IndexOfChild(View child) { return _children.IndexOf(child); }
		internal IList<View> Children { get { return _children; } }

		/// <summary>
		/// Default params are MarginLayoutParams here, and the overload below wraps any other kind
		/// in one; Android's ViewGroup gives plain LayoutParams and returns a given LayoutParams as
		/// it is.
		/// </summary>
		protected virtual LayoutParams GenerateDefaultLayoutParams() { return new MarginLayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent); }

		/// <summary>The layout's own kind of LayoutParams made from any other kind.</summary>
		protected internal virtual LayoutParams GenerateLayoutParams(LayoutParams p) { return p is MarginLayoutParams ? p : new MarginLayoutParams(p); }

		/// <summary>The layout's own kind of LayoutParams read from a layout file's attributes.</summary>
		protected internal virtual LayoutParams GenerateLayoutParams(IAttributeSet attrs)
		{
			var p = new MarginLayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
			Android.Host.Attributes.ApplyMargins(p, attrs, Context);
			return p;
		}

		public void AddView(View child) { AddView(child, -1); }
		public void AddView(View child, int index) { AddView(child, index, child.LayoutParameters ?? GenerateDefaultLayoutParams()); }
		public void AddView(View child, LayoutParams p) { AddView(child, -1, p); }
		public void AddView(View child, int width, int height) { var p = GenerateDefaultLayoutParams(); p.Width = width; p.Height = height; AddView(child, -1, p); }

		public virtual void AddView(View child, int index, LayoutParams p)
		{
			if (child.Parent != null)
				throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
			child.LayoutParameters = GenerateLayoutParams(p);
			// An index past the end appends here; Android appends only for a negative index and
			// throws IndexOutOfBoundsException when the index is greater than the child count.
			if (index < 0 || index > _children.Count) index = _children.Count;
			_children.Insert(index, child);
			child.Parent = this;
			if (IsAttachedToWindow) child.DispatchAttached(true);
			RequestLayout();
			Invalidate();
		}

		public void RemoveView(View view)
		{
			int i = _children.IndexOf(view);
			if (i >= 0) RemoveViewAt(i);
		}

		public void RemoveViewAt(int index)
		{
			var child = _children[index];
			_children.RemoveAt(index);
			if (_touchTarget == child) _touchTarget = null;
			child.Parent = null;
			child.DispatchAttached(false);
			RequestLayout();
			Invalidate();
		}

		public void RemoveAllViews()
		{
			while (_children.Count > 0) RemoveViewAt(_children.Count - 1);
		}

		internal override void DispatchAttached(bool attached)
		{
			base.DispatchAttached(attached);
			foreach (var c in _children.ToArray()) c.DispatchAttached(attached);
		}

		internal override View FindViewTraversal(int id)
		{
			if (id == Id && id != 0) return this;
			foreach (var c in _children)
			{
				var v = c.FindViewTraversal(id);
				if (v != null) return v;
			}
			return null;
		}

		// --- measuring ---

		public static int GetChildMeasureSpec(int spec, int padding, int childDimension)
		{
			var specMode = MeasureSpec.GetMode(spec);
			int size = Math.Max(0, MeasureSpec.GetSize(spec) - padding);
			if (childDimension >= 0)
				return MeasureSpec.MakeMeasureSpec(childDimension, MeasureSpecMode.Exactly);
			if (specMode == MeasureSpecMode.Unspecified)
				return MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);
			if (childDimension == LayoutParams.MatchParent)
				return MeasureSpec.MakeMeasureSpec(size, specMode);
			return MeasureSpec.MakeMeasureSpec(size, MeasureSpecMode.AtMost);
		}

		protected void MeasureChildWithMargins(View child, int parentWidthMeasureSpec, int widthUsed, int parentHeightMeasureSpec, int heightUsed)
		{
			var lp = child.LayoutParameters;
			var m = lp as MarginLayoutParams;
			int mh = m != null ? m.LeftMargin + m.RightMargin : 0;
			int mv = m != null ? m.TopMargin + m.BottomMargin : 0;
			child.Measure(
				GetChildMeasureSpec(parentWidthMeasureSpec, PaddingLeft + PaddingRight + mh + widthUsed, lp.Width),
				GetChildMeasureSpec(parentHeightMeasureSpec, PaddingTop + PaddingBottom + mv + heightUsed, lp.Height));
		}

		internal static MarginLayoutParams Margins(View child) { return child.LayoutParameters as MarginLayoutParams ?? new MarginLayoutParams(0, 0); }

		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			// A plain group sizes like a frame.
			int w = 0, h = 0;
			foreach (var c in _children.Where(c => c.Visibility != ViewStates.Gone))
			{
				MeasureChildWithMargins(c, widthMeasureSpec, 0, heightMeasureSpec, 0);
				var m = Margins(c);
				w = Math.Max(w, c.MeasuredWidth + m.LeftMargin + m.RightMargin);
				h = Math.Max(h, c.MeasuredHeight + m.TopMargin + m.BottomMargin);
			}
			SetContentSize(w, h, widthMeasureSpec, heightMeasureSpec);
		}

		/// <summary>
		/// Android's ViewGroup leaves OnLayout abstract; here every visible child is placed at the
		/// top-left corner inside the padding and its margins, at its measured size.
		/// </summary>
		protected override void OnLayout(bool changed, int l, int t, int r, int b)
		{
			foreach (var c in _children.Where(c => c.Visibility != ViewStates.Gone))
			{
				var m = Margins(c);
				int x = PaddingLeft + m.LeftMargin, y = PaddingTop + m.TopMargin;
				c.Layout(x, y, x + c.MeasuredWidth, y + c.MeasuredHeight);
			}
		}

		/// <summary>Places a child of the given size in a box by its gravity.</summary>
		internal static void Place(View c, GravityFlags gravity, int left, int top, int right, int bottom)
		{
			var m = Margins(c);
			int w = c.MeasuredWidth, h = c.MeasuredHeight, x, y;
			var hg = (int)gravity & 7;
			if (hg == (int)GravityFlags.CenterHorizontal) x = left + (right - left - w) / 2 + m.LeftMargin - m.RightMargin;
			else if (hg == ((int)GravityFlags.Right & 7)) x = right - w - m.RightMargin;
			else x = left + m.LeftMargin;
			var vg = (int)gravity & 0x70;
			if (vg == (int)GravityFlags.CenterVertical) y = top + (bottom - top - h) / 2 + m.TopMargin - m.BottomMargin;
			else if (vg == (int)GravityFlags.Bottom) y = bottom - h - m.BottomMargin;
			else y = top + m.TopMargin;
			c.Layout(x, y, x + w, y + h);
		}

		// --- drawing ---

		protected override void DispatchDraw(Canvas canvas)
		{
			foreach (var c in _children.ToArray())
			{
				if (c.Visibility != ViewStates.Visible) continue;
				var native = canvas.Native;
				int saved = native.Save();
				native.Translate(c.Left + c.TranslationX, c.Top + c.TranslationY);
				native.ClipRect(new SkiaSharp.SKRect(0, 0, c.Width, c.Height));
				c.Draw(canvas);
				native.RestoreToCount(saved);
			}
		}

		// --- touch ---

		public override bool DispatchTouchEvent(MotionEvent e)
		{
			// This stub has no OnInterceptTouchEvent step, and only Down picks a target, which
			// then gets every later event. Android lets a group take over a gesture and sends a
			// second finger's PointerDown to the child under it.
			if (e.ActionMasked == MotionEventActions.Down)
			{
				_touchTarget = null;
				{
					for (int i = _children.Count - 1; i >= 0; i--)
					{
						var c = _children[i];
						if (c.Visibility != ViewStates.Visible) continue;
						float x = e.GetX() - c.Left - c.TranslationX, y = e.GetY() - c.Top - c.TranslationY;
						if (x < 0 || y < 0 || x >= c.Width || y >= c.Height) continue;
						if (c.DispatchTouchEvent(e.Offset(-c.Left - c.TranslationX, -c.Top - c.TranslationY)))
						{
							_touchTarget = c;
							return true;
						}
					}
				}
				return base.DispatchTouchEvent(e);
			}
			if (_touchTarget != null)
			{
				var t = _touchTarget;
				if (e.ActionMasked == MotionEventActions.Up || e.ActionMasked == MotionEventActions.Cancel)
					_touchTarget = null;
				return t.DispatchTouchEvent(e.Offset(-t.Left - t.TranslationX, -t.Top - t.TranslationY));
			}
			return base.DispatchTouchEvent(e);
		}
	}
}
