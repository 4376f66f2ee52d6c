// Stand-in for Android.Widget's layouts of Mono.Android (FrameLayout, LinearLayout,
// RelativeLayout, GridLayout, RadioGroup) and their LayoutParams.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Host;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public enum Orientation { Horizontal = 0, Vertical = 1 }

	public enum LayoutRules
	{
		LeftOf = 0, RightOf = 1, Above = 2, Below = 3, AlignBaseline = 4, AlignLeft = 5, AlignTop = 6, AlignRight = 7, AlignBottom = 8,
		AlignParentLeft = 9, AlignParentTop = 10, AlignParentRight = 11, AlignParentBottom = 12,
		CenterInParent = 13, CenterHorizontal = 14, CenterVertical = 15,
	}

	public class FrameLayout : ViewGroup
	{
		public new class LayoutParams : ViewGroup.MarginLayoutParams
		{
			public LayoutParams(int width, int height) : base(width, height) { Gravity = (GravityFlags)(-1); }
			public LayoutParams(int width, int height, GravityFlags gravity) : base(width, height) { Gravity = gravity; }
			public LayoutParams(ViewGroup.LayoutParams source) : base(source)
			{
				var f = source as LayoutParams;
				Gravity = f != null ? f.Gravity : (GravityFlags)(-1);
			}
			public GravityFlags Gravity { get; set; }
		}

		public FrameLayout(Context context) : base(context) { }
		public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public FrameLayout(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }

		protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() { return new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent); }
		protected internal override ViewGroup.LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams p) { return p as LayoutParams ?? new LayoutParams(p); }
		protected internal override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs)
		{
			var p = new LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
			Attributes.ApplyMargins(p, attrs, Context);
			var g = ((AttributeSet)attrs).Gravity("layout_gravity");
			if (g != null) p.Gravity = g.Value;
			return p;
		}

		protected override void OnLayout(bool changed, int l, int t, int r, int b)
		{
			foreach (var c in Children.Where(c => c.Visibility != ViewStates.Gone))
			{
				var lp = c.LayoutParameters as LayoutParams;
				var g = lp != null && (int)lp.Gravity != -1 ? lp.Gravity : GravityFlags.Top | GravityFlags.Left;
				Place(c, g, PaddingLeft, PaddingTop, Width - PaddingRight, Height - PaddingBottom);
			}
		}
	}

	public class LinearLayout : ViewGroup
	{
		public new class LayoutParams : ViewGroup.MarginLayoutParams
		{
			public LayoutParams(int width, int height) : base(width, height) { Gravity = (GravityFlags)(-1); }
			public LayoutParams(int width, int height, float weight) : this(width, height) { Weight = weight; }
			public LayoutParams(ViewGroup.LayoutParams source) : base(source)
			{
				var f = source as LayoutParams;
				Gravity = f != null ? f.Gravity : (GravityFlags)(-1);
				Weight = f != null ? f.Weight : 0;
			}
			public float Weight { get; set; }
			public GravityFlags Gravity { get; set; }
		}

		Orientation _orientation;

		public LinearLayout(Context context) : base(context) { Gravity = GravityFlags.Top | GravityFlags.Left; }
		public LinearLayout(Context context, IAttributeSet attrs) : this(context) { }
		public LinearLayout(Context context, IAttributeSet attrs, int defStyle) : this(context) { }

		public Orientation Orientation { get { return _orientation; } set { _orientation = value; RequestLayout(); } }
		public GravityFlags Gravity { get; set; }
		public void SetGravity(GravityFlags gravity) { Gravity = gravity; RequestLayout(); }
		public void SetHorizontalGravity(GravityFlags gravity) { Gravity = (GravityFlags)(((int)Gravity & ~7) | ((int)gravity & 7)); RequestLayout(); }
		public void SetVerticalGravity(GravityFlags gravity) { Gravity = (GravityFlags)(((int)Gravity & ~0x70) | ((int)gravity & 0x70)); RequestLayout(); }

		internal override void ApplyAttributes(AttributeSet a)
		{
			base.ApplyAttributes(a);
			var orientation = a.GetAttributeValue("orientation");
			if (orientation != null) Orientation = orientation == "vertical" ? Orientation.Vertical : Orientation.Horizontal;
			if (a.Gravity("gravity") != null) Gravity = a.Gravity("gravity").Value;
		}

		protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams()
		{
			return _orientation == Orientation.Horizontal
				? new LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent)
				: new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
		}

		protected internal override ViewGroup.LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams p) { return p as LayoutParams ?? new LayoutParams(p); }
		protected internal override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs)
		{
			var p = new LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
			Attributes.ApplyMargins(p, attrs, Context);
			var a = (AttributeSet)attrs;
			p.Weight = a.Float("layout_weight") ?? 0;
			var g = a.Gravity("layout_gravity");
			if (g != null) p.Gravity = g.Value;
			return p;
		}

		bool Vertical { get { return _orientation == Orientation.Vertical; } }

		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			var children = Children.Where(c => c.Visibility != ViewStates.Gone).ToList();
			int mainSpec = Vertical ? heightMeasureSpec : widthMeasureSpec;
			int used = 0, cross = 0;
			float weights = 0;
			foreach (var c in children)
			{
				var lp = (LayoutParams)c.LayoutParameters;
				var m = Margins(c);
				int mainMargins = Vertical ? m.TopMargin + m.BottomMargin : m.LeftMargin + m.RightMargin;
				weights += lp.Weight;
				if (lp.Weight > 0 && (Vertical ? lp.Height : lp.Width) == 0)
				{
					used += mainMargins;
					continue;
				}
				// Each child is measured with no limit along the main axis, so a wrap_content
				// child reports its full natural size; Android passes the room still left instead.
				if (Vertical) MeasureChildWithMargins(c, widthMeasureSpec, 0, MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified), 0);
				else MeasureChildWithMargins(c, MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified), 0, heightMeasureSpec, 0);
				used += (Vertical ? c.MeasuredHeight : c.MeasuredWidth) + mainMargins;
			}
			int padMain = Vertical ? PaddingTop + PaddingBottom : PaddingLeft + PaddingRight;
			int avail = MeasureSpec.GetMode(mainSpec) == MeasureSpecMode.Unspecified ? used : MeasureSpec.GetSize(mainSpec) - padMain;
			int extra = Math.Max(0, avail - used);
			// The room left over goes to the weighted children in proportion.
			foreach (var c in children)
			{
				var lp = (LayoutParams)c.LayoutParameters;
				if (lp.Weight > 0 && weights > 0 && MeasureSpec.GetMode(mainSpec) != MeasureSpecMode.Unspecified)
				{
					var zero = (Vertical ? lp.Height : lp.Width) == 0;
					int size = (int)(extra * lp.Weight / weights) + (zero ? 0 : (Vertical ? c.MeasuredHeight : c.MeasuredWidth));
					var exact = MeasureSpec.MakeMeasureSpec(Math.Max(0, size), MeasureSpecMode.Exactly);
					var m = Margins(c);
					if (Vertical) c.Measure(GetChildMeasureSpec(widthMeasureSpec, PaddingLeft + PaddingRight + m.LeftMargin + m.RightMargin, lp.Width), exact);
					else c.Measure(exact, GetChildMeasureSpec(heightMeasureSpec, PaddingTop + PaddingBottom + m.TopMargin + m.BottomMargin, lp.Height));
				}
			}
			used = 0;
			foreach (var c in children)
			{
				var m = Margins(c);
				used += Vertical ? c.MeasuredHeight + m.TopMargin + m.BottomMargin : c.MeasuredWidth + m.LeftMargin + m.RightMargin;
				cross = Math.Max(cross, Vertical ? c.MeasuredWidth + m.LeftMargin + m.RightMargin : c.MeasuredHeight + m.TopMargin + m.BottomMargin);
			}
			if (Vertical) SetContentSize(cross, used, widthMeasureSpec, heightMeasureSpec);
			else SetContentSize(used, cross, widthMeasureSpec, heightMeasureSpec);
			// match_parent children along the cross axis take the final size.
			foreach (var c in children)
			{
				var lp = (LayoutParams)c.LayoutParameters;
				var m = Margins(c);
				if (Vertical && lp.Width == ViewGroup.LayoutParams.MatchParent && c.MeasuredWidth != MeasuredWidth - PaddingLeft - PaddingRight - m.LeftMargin - m.RightMargin)
					c.Measure(MeasureSpec.MakeMeasureSpec(Math.Max(0, MeasuredWidth - PaddingLeft - PaddingRight - m.LeftMargin - m.RightMargin), MeasureSpecMode.Exactly), MeasureSpec.MakeMeasureSpec(c.MeasuredHeight, MeasureSpecMode.Exactly));
				if (!Vertical && lp.Height == ViewGroup.LayoutParams.MatchParent && c.MeasuredHeight != MeasuredHeight - PaddingTop - PaddingBottom - m.TopMargin - m.BottomMargin)
					c.Measure(MeasureSpec.MakeMeasureSpec(c.MeasuredWidth, MeasureSpecMode.Exactly), MeasureSpec.MakeMeasureSpec(Math.Max(0, MeasuredHeight - PaddingTop - PaddingBottom - m.TopMargin - m.BottomMargin), MeasureSpecMode.Exactly));
			}
		}

		protected override void OnLayout(bool changed, int l, int t, int r, int b)
		{
			var children = Children.Where(c => c.Visibility != ViewStates.Gone).ToList();
			int total = 0;
			foreach (var c in children)
			{
				var m = Margins(c);
				total += Vertical ? c.MeasuredHeight + m.TopMargin + m.BottomMargin : c.MeasuredWidth + m.LeftMargin + m.RightMargin;
			}
			int pos;
			if (Vertical)
			{
				var vg = (int)Gravity & 0x70;
				pos = vg == (int)GravityFlags.CenterVertical ? PaddingTop + (Height - PaddingTop - PaddingBottom - total) / 2 : vg == (int)GravityFlags.Bottom ? Height - PaddingBottom - total : PaddingTop;
			}
			else
			{
				var hg = (int)Gravity & 7;
				pos = hg == (int)GravityFlags.CenterHorizontal ? PaddingLeft + (Width - PaddingLeft - PaddingRight - total) / 2 : hg == ((int)GravityFlags.Right & 7) ? Width - PaddingRight - total : PaddingLeft;
			}
			foreach (var c in children)
			{
				var lp = (LayoutParams)c.LayoutParameters;
				var m = Margins(c);
				var g = (int)lp.Gravity != -1 ? lp.Gravity : Gravity;
				if (Vertical)
				{
					Place(c, (GravityFlags)((int)g & 7) | GravityFlags.Top, PaddingLeft, pos, Width - PaddingRight, pos + c.MeasuredHeight + m.TopMargin + m.BottomMargin);
					pos += c.MeasuredHeight + m.TopMargin + m.BottomMargin;
				}
				else
				{
					// Children are placed by gravity alone, while Android's horizontal
					// LinearLayout also lines up text baselines by default.
					Place(c, (GravityFlags)((int)g & 0x70) | GravityFlags.Left, pos, PaddingTop, pos + c.MeasuredWidth + m.LeftMargin + m.RightMargin, Height - PaddingBottom);
					pos += c.MeasuredWidth + m.LeftMargin + m.RightMargin;
				}
			}
		}
	}

	public class RadioGroup : LinearLayout
	{
		public RadioGroup(Context context) : base(context) { Orientation = Orientation.Vertical; }
		public RadioGroup(Context context, IAttributeSet attrs) : this(context) { }

		/// <summary>
		/// Only the buttons' Checked flags change, while Android's RadioGroup also records the
		/// checked id and raises its own CheckedChange event.
		/// </summary>
		public void Check(int id)
		{
			foreach (var c in Children)
				if (c is RadioButton) ((RadioButton)c).Checked = c.Id == id;
		}

		/// <summary>
		/// A button added without an id keeps it, whereas Android's RadioGroup gives each such
		/// child a generated id.
		/// </summary>
		public override void AddView(View child, int index, ViewGroup.LayoutParams p)
		{
			base.AddView(child, index, p);
			var radio = child as RadioButton;
			if (radio != null)
				radio.CheckedChange += (sender, e) =>
				{
					if (!e.IsChecked) return;
					foreach (var c in Children)
						if (c != radio && c is RadioButton) ((RadioButton)c).Checked = false;
				};
		}
	}

	public class RelativeLayout : ViewGroup
	{
		public new class LayoutParams : ViewGroup.MarginLayoutParams
		{
			readonly int[] _rules = new int[16];

			public LayoutParams(int width, int height) : base(width, height) { }
			public LayoutParams(ViewGroup.LayoutParams source) : base(source)
			{
				var r = source as LayoutParams;
				if (r != null) Array.Copy(r._rules, _rules, _rules.Length);
			}

			public void AddRule(LayoutRules verb) { _rules[(int)verb] = -1; }
			public void AddRule(LayoutRules verb, int anchor) { _rules[(int)verb] = anchor; }
			internal bool Has(LayoutRules verb) { return _rules[(int)verb] != 0; }
			internal int Anchor(LayoutRules verb) { return _rules[(int)verb]; }
		}

		public RelativeLayout(Context context) : base(context) { }
		public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public RelativeLayout(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }

		protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() { return new LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent); }
		protected internal override ViewGroup.LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams p) { return p as LayoutParams ?? new LayoutParams(p); }
		protected internal override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs)
		{
			var p = new LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
			Attributes.ApplyMargins(p, attrs, Context);
			var a = (AttributeSet)attrs;
			// Start and End map to Left and Right whatever the layout direction, while Android
			// swaps them in right-to-left layouts.
			var flags = new Dictionary<string, LayoutRules> {
				{ "layout_alignParentLeft", LayoutRules.AlignParentLeft }, { "layout_alignParentTop", LayoutRules.AlignParentTop },
				{ "layout_alignParentRight", LayoutRules.AlignParentRight }, { "layout_alignParentBottom", LayoutRules.AlignParentBottom },
				{ "layout_alignParentStart", LayoutRules.AlignParentLeft }, { "layout_alignParentEnd", LayoutRules.AlignParentRight },
				{ "layout_centerInParent", LayoutRules.CenterInParent }, { "layout_centerHorizontal", LayoutRules.CenterHorizontal },
				{ "layout_centerVertical", LayoutRules.CenterVertical } };
			foreach (var f in flags)
				if (a.Bool(f.Key) == true) p.AddRule(f.Value);
			var anchors = new Dictionary<string, LayoutRules> {
				{ "layout_below", LayoutRules.Below }, { "layout_above", LayoutRules.Above }, { "layout_toLeftOf", LayoutRules.LeftOf },
				{ "layout_toRightOf", LayoutRules.RightOf }, { "layout_toStartOf", LayoutRules.LeftOf }, { "layout_toEndOf", LayoutRules.RightOf },
				{ "layout_alignLeft", LayoutRules.AlignLeft }, { "layout_alignTop", LayoutRules.AlignTop },
				{ "layout_alignRight", LayoutRules.AlignRight }, { "layout_alignBottom", LayoutRules.AlignBottom } };
			foreach (var f in anchors)
				if (a.Has(f.Key)) p.AddRule(f.Value, a.ResourceId(f.Key));
			return p;
		}

		// Each child's box, worked out while measuring and used when laying out.
		readonly Dictionary<View, int[]> _boxes = new Dictionary<View, int[]>();

		/// <summary>
		/// A Gone or missing anchor gives null, so its rule is dropped, whereas Android follows the
		/// gone view's own anchor for the same rule.
		/// </summary>
		View Sibling(int id) { return id == 0 ? null : Children.FirstOrDefault(c => c.Id == id && c.Visibility != ViewStates.Gone); }

		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			int width = MeasureSpec.GetMode(widthMeasureSpec) == MeasureSpecMode.Unspecified ? -1 : MeasureSpec.GetSize(widthMeasureSpec);
			int height = MeasureSpec.GetMode(heightMeasureSpec) == MeasureSpecMode.Unspecified ? -1 : MeasureSpec.GetSize(heightMeasureSpec);
			bool exactW = MeasureSpec.GetMode(widthMeasureSpec) == MeasureSpecMode.Exactly;
			bool exactH = MeasureSpec.GetMode(heightMeasureSpec) == MeasureSpecMode.Exactly;
			_boxes.Clear();
			var children = Children.Where(c => c.Visibility != ViewStates.Gone).ToList();
			// Siblings named as anchors are placed first.
			var order = new List<View>();
			var pending = new List<View>(children);
			for (int pass = 0; pass < children.Count + 1 && pending.Count > 0; pass++)
				foreach (var c in pending.ToArray())
				{
					var lp = (LayoutParams)c.LayoutParameters;
					bool ready = true;
					// AlignBaseline is stored but never read, so no child is lined up with its
					// anchor's baseline as on Android.
					foreach (var rule in new[] { LayoutRules.Below, LayoutRules.Above, LayoutRules.LeftOf, LayoutRules.RightOf, LayoutRules.AlignLeft, LayoutRules.AlignTop, LayoutRules.AlignRight, LayoutRules.AlignBottom })
					{
						var s = Sibling(lp.Anchor(rule));
						if (lp.Has(rule) && s != null && s != c && !order.Contains(s)) ready = false;
					}
					// On the last pass, any child still waiting is placed and rules naming
					// unplaced anchors are dropped, while Android throws on circular dependencies.
					if (ready || pass == children.Count) { order.Add(c); pending.Remove(c); }
				}
			int maxRight = 0, maxBottom = 0;
			foreach (var c in order)
			{
				var lp = (LayoutParams)c.LayoutParameters;
				var h = Span(c, lp, true, width);
				var v = Span(c, lp, false, height);
				c.Measure(SpanSpec(h, lp.Width, width - PaddingLeft - PaddingRight - lp.LeftMargin - lp.RightMargin),
					SpanSpec(v, lp.Height, height - PaddingTop - PaddingBottom - lp.TopMargin - lp.BottomMargin));
				int left = Resolve(h, c.MeasuredWidth, lp.Has(LayoutRules.CenterHorizontal) || lp.Has(LayoutRules.CenterInParent), PaddingLeft, width - PaddingRight);
				int top = Resolve(v, c.MeasuredHeight, lp.Has(LayoutRules.CenterVertical) || lp.Has(LayoutRules.CenterInParent), PaddingTop, height - PaddingBottom);
				_boxes[c] = new[] { left, top, left + c.MeasuredWidth, top + c.MeasuredHeight };
				maxRight = Math.Max(maxRight, left + c.MeasuredWidth + lp.RightMargin);
				maxBottom = Math.Max(maxBottom, top + c.MeasuredHeight + lp.BottomMargin);
			}
			SetMeasuredDimension(exactW ? width : ResolveSize(Math.Max(maxRight + PaddingRight, SuggestedMinimumWidth), widthMeasureSpec),
				exactH ? height : ResolveSize(Math.Max(maxBottom + PaddingBottom, SuggestedMinimumHeight), heightMeasureSpec));
			// Boxes tied to the far edge follow the final size.
			if (!exactW || !exactH)
				foreach (var c in order)
				{
					var lp = (LayoutParams)c.LayoutParameters;
					var box = _boxes[c];
					// Only boxes tied to the right or bottom edge follow the final size, whereas
					// Android also re-centres centred children within a wrapped size.
					if (!exactW && (lp.Has(LayoutRules.AlignParentRight) && !lp.Has(LayoutRules.AlignParentLeft)))
					{ box[0] = MeasuredWidth - PaddingRight - lp.RightMargin - c.MeasuredWidth; box[2] = box[0] + c.MeasuredWidth; }
					if (!exactH && (lp.Has(LayoutRules.AlignParentBottom) && !lp.Has(LayoutRules.AlignParentTop)))
					{ box[1] = MeasuredHeight - PaddingBottom - lp.BottomMargin - c.MeasuredHeight; box[3] = box[1] + c.MeasuredHeight; }
				}
		}

		/// <summary>The start and end a child's rules fix along one axis (int.MinValue where free).</summary>
		int[] Span(View c, LayoutParams lp, bool horizontal, int size)
		{
			int start = int.MinValue, end = int.MinValue;
			var startMargin = horizontal ? lp.LeftMargin : lp.TopMargin;
			var endMargin = horizontal ? lp.RightMargin : lp.BottomMargin;
			var before = horizontal ? LayoutRules.RightOf : LayoutRules.Below;
			var after = horizontal ? LayoutRules.LeftOf : LayoutRules.Above;
			var alignStart = horizontal ? LayoutRules.AlignLeft : LayoutRules.AlignTop;
			var alignEnd = horizontal ? LayoutRules.AlignRight : LayoutRules.AlignBottom;
			var parentStart = horizontal ? LayoutRules.AlignParentLeft : LayoutRules.AlignParentTop;
			var parentEnd = horizontal ? LayoutRules.AlignParentRight : LayoutRules.AlignParentBottom;
			int padStart = horizontal ? PaddingLeft : PaddingTop, padEnd = horizontal ? PaddingRight : PaddingBottom;
			int[] box;
			var s = Sibling(lp.Anchor(before));
			if (lp.Has(before) && s != null && _boxes.TryGetValue(s, out box)) start = box[horizontal ? 2 : 3] + (horizontal ? Margins(s).RightMargin : Margins(s).BottomMargin) + startMargin;
			s = Sibling(lp.Anchor(after));
			if (lp.Has(after) && s != null && _boxes.TryGetValue(s, out box)) end = box[horizontal ? 0 : 1] - (horizontal ? Margins(s).LeftMargin : Margins(s).TopMargin) - endMargin;
			s = Sibling(lp.Anchor(alignStart));
			if (lp.Has(alignStart) && s != null && _boxes.TryGetValue(s, out box)) start = box[horizontal ? 0 : 1] + startMargin;
			s = Sibling(lp.Anchor(alignEnd));
			if (lp.Has(alignEnd) && s != null && _boxes.TryGetValue(s, out box)) end = box[horizontal ? 2 : 3] - endMargin;
			if (lp.Has(parentStart)) start = padStart + startMargin;
			if (lp.Has(parentEnd) && size >= 0) end = size - padEnd - endMargin;
			var dim = horizontal ? lp.Width : lp.Height;
			if (dim == ViewGroup.LayoutParams.MatchParent && size >= 0)
			{
				if (start == int.MinValue) start = padStart + startMargin;
				if (end == int.MinValue) end = size - padEnd - endMargin;
			}
			// A child that no rule places starts at the padding plus its margin, as on Android.
			if (start == int.MinValue && end == int.MinValue) start = padStart + startMargin;
			return new[] { start, end };
		}

		static int SpanSpec(int[] span, int dim, int avail)
		{
			if (span[0] != int.MinValue && span[1] != int.MinValue && dim != ViewGroup.LayoutParams.WrapContent || dim == ViewGroup.LayoutParams.MatchParent && span[0] != int.MinValue && span[1] != int.MinValue)
				return MeasureSpec.MakeMeasureSpec(Math.Max(0, span[1] - span[0]), MeasureSpecMode.Exactly);
			if (dim >= 0) return MeasureSpec.MakeMeasureSpec(dim, MeasureSpecMode.Exactly);
			if (span[0] != int.MinValue && span[1] != int.MinValue) return MeasureSpec.MakeMeasureSpec(Math.Max(0, span[1] - span[0]), MeasureSpecMode.AtMost);
			if (avail < 0) return MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);
			return MeasureSpec.MakeMeasureSpec(Math.Max(0, avail), MeasureSpecMode.AtMost);
		}

		static int Resolve(int[] span, int size, bool center, int padStart, int parentEnd)
		{
			if (center && parentEnd >= 0) return padStart + (parentEnd - padStart - size) / 2;
			if (span[0] != int.MinValue) return span[0];
			if (span[1] != int.MinValue) return span[1] - size;
			return padStart;
		}

		protected override void OnLayout(bool changed, int l, int t, int r, int b)
		{
			foreach (var c in Children.Where(c => c.Visibility != ViewStates.Gone))
			{
				int[] box;
				if (!_boxes.TryGetValue(c, out box))
				{
					var lp = Margins(c);
					box = new[] { PaddingLeft + lp.LeftMargin, PaddingTop + lp.TopMargin, PaddingLeft + lp.LeftMargin + c.MeasuredWidth, PaddingTop + lp.TopMargin + c.MeasuredHeight };
				}
				c.Layout(box[0], box[1], box[2], box[3]);
			}
		}
	}

	public class GridLayout : ViewGroup
	{
		public class Alignment : Java.Lang.Object
		{
			internal readonly GravityFlags Gravity;
			internal Alignment(GravityFlags gravity) { Gravity = gravity; }
		}

		public class Spec : Java.Lang.Object
		{
			internal readonly int Start, Size;
			internal readonly Alignment Alignment;
			internal Spec(int start, int size, Alignment alignment) { Start = start; Size = size; Alignment = alignment; }
		}

		public static readonly Alignment Fill = new Alignment(GravityFlags.Fill);
		public static readonly Alignment RightAlighment = new Alignment(GravityFlags.Right);
		public static readonly Alignment Center = new Alignment(GravityFlags.Center);

		public static Spec InvokeSpec(int start) { return new Spec(start, 1, null); }
		public static Spec InvokeSpec(int start, Alignment alignment) { return new Spec(start, 1, alignment); }
		public static Spec InvokeSpec(int start, int size) { return new Spec(start, size, null); }
		public static Spec InvokeSpec(int start, int size, Alignment alignment) { return new Spec(start, size, alignment); }

		public new class LayoutParams : ViewGroup.MarginLayoutParams
		{
			public LayoutParams() : base(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent) { }
			public LayoutParams(Spec rowSpec, Spec columnSpec) : this() { RowSpec = rowSpec; ColumnSpec = columnSpec; }
			public LayoutParams(ViewGroup.LayoutParams source) : base(source)
			{
				var g = source as LayoutParams;
				if (g != null) { RowSpec = g.RowSpec; ColumnSpec = g.ColumnSpec; }
			}
			public Spec RowSpec { get; set; }
			public Spec ColumnSpec { get; set; }
		}

		/// <summary>
		/// With ColumnCount 1, unplaced children stack one per row, while Android puts them in a
		/// single row when no column count is set.
		/// </summary>
		public GridLayout(Context context) : base(context) { ColumnCount = 1; }
		public GridLayout(Context context, IAttributeSet attrs) : this(context) { }
		public GridLayout(Context context, IAttributeSet attrs, int defStyle) : this(context) { }

		public int ColumnCount { get; set; }

		protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() { return new LayoutParams(); }
		protected internal override ViewGroup.LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams p) { return p as LayoutParams ?? new LayoutParams(p); }

		// Cells in order of adding where a child names no row or column.
		List<int[]> Cells()
		{
			var cells = new List<int[]>();
			int row = 0, col = 0;
			foreach (var c in Children)
			{
				var lp = (LayoutParams)c.LayoutParameters;
				int r = lp.RowSpec != null ? lp.RowSpec.Start : row, cl = lp.ColumnSpec != null ? lp.ColumnSpec.Start : col;
				int rs = lp.RowSpec != null ? lp.RowSpec.Size : 1, cs = lp.ColumnSpec != null ? lp.ColumnSpec.Size : 1;
				cells.Add(new[] { r, cl, rs, cs });
				col = cl + cs; row = r;
				if (col >= ColumnCount) { col = 0; row++; }
			}
			return cells;
		}

		int[] _colWidths = new int[0], _rowHeights = new int[0];

		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			var cells = Cells();
			int rows = cells.Count == 0 ? 0 : cells.Max(c => c[0] + c[2]);
			_colWidths = new int[Math.Max(1, ColumnCount)];
			_rowHeights = new int[rows];
			var unspecified = MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);
			for (int i = 0; i < Children.Count; i++)
			{
				var c = Children[i];
				if (c.Visibility == ViewStates.Gone) continue;
				MeasureChildWithMargins(c, unspecified, 0, unspecified, 0);
				var m = Margins(c);
				var cell = cells[i];
				// A child that spans several columns or rows adds nothing to their sizes, whereas
				// Android's GridLayout widens the spanned cells to fit it.
				if (cell[3] == 1 && cell[1] < _colWidths.Length) _colWidths[cell[1]] = Math.Max(_colWidths[cell[1]], c.MeasuredWidth + m.LeftMargin + m.RightMargin);
				if (cell[2] == 1) _rowHeights[cell[0]] = Math.Max(_rowHeights[cell[0]], c.MeasuredHeight + m.TopMargin + m.BottomMargin);
			}
			SetContentSize(_colWidths.Sum(), _rowHeights.Sum(), widthMeasureSpec, heightMeasureSpec);
		}

		protected override void OnLayout(bool changed, int l, int t, int r, int b)
		{
			var cells = Cells();
			for (int i = 0; i < Children.Count; i++)
			{
				var c = Children[i];
				if (c.Visibility == ViewStates.Gone) continue;
				var cell = cells[i];
				int x = PaddingLeft + _colWidths.Take(cell[1]).Sum(), y = PaddingTop + _rowHeights.Take(cell[0]).Sum();
				int w = _colWidths.Skip(cell[1]).Take(cell[3]).Sum(), h = _rowHeights.Skip(cell[0]).Take(cell[2]).Sum();
				var lp = (LayoutParams)c.LayoutParameters;
				var g = lp.ColumnSpec != null && lp.ColumnSpec.Alignment != null ? lp.ColumnSpec.Alignment.Gravity : GravityFlags.Left;
				// The row spec's alignment is ignored and every child sits at the top of its cell,
				// while Android applies the row alignment vertically.
				Place(c, (GravityFlags)((int)g & 7) | GravityFlags.Top, x, y, x + w, y + h);
			}
		}
	}
}
